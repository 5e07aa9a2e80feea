using System;
using Pages.Banner.Utinet;
using Pages.Banner.Utinet.Helpers;

namespace Integrator.States.Utinet
{
    /// <summary>
    /// Final step of the Utinet payment: the base accepts the inserted sum for the entered
    /// contract number and prints the receipt; any button, or the timeout, returns to the index
    /// the banner was opened from.
    /// </summary>
    public class Utinet_Confirm : BasePaymentAcceptPageType<ConfirmPage>
    {
        public Utinet_Confirm(App app)
            : base(app)
        {
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            Handle();
        }

        public override void Handle()
        {
            if (UtinetGlobalValues.PaymentSystemIndexPage != null)
            {
                if (UtinetGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (UtinetGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }
    }
}

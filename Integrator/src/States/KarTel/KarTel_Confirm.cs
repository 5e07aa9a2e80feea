/*
 * Confirmation page with two buttons: Button1 returns to the main page through Handle, and Button2
 * opens the mobile number entry page. Inicialize does nothing, TimeOnPage is 25 and refresh is
 * always allowed.
 */
using System.Windows.Controls;
using Pages.Banner.KarTel.Helpers;
using ClientServer;
using pelranix;
using Pages.Banner.KarTel;

namespace Integrator.States.KarTel
{
    public class KarTel_Confirm : BasePageType<ConfirmPage>, IAutoRefresh
    {
        public KarTel_Confirm(App app)
            : base(app)
        {
            Page = new ConfirmPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == Pages.Banner.KarTel.Helpers.ControlButton.Button1)
            {
                Handle();
            }
            if (obj == Pages.Banner.KarTel.Helpers.ControlButton.Button2)
            {
                Application.CurrentPageType = new Tenge_MobileEnterNumber(Application);
            }
        }


        public override void Inicialize()
        {
        }

        #region IAutoRefresh Members
        public int TimeOnPage
        {
            get { return 25; }
        }
        #endregion

        public void Handle()
        {
            // The same factory call with true is used by the information and payment-accept pages
            // to return to the main page.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}

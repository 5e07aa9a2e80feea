/*
 * Page state for the dating pre-payment screen. The constructor looks up the provider for
 * DatingGlobalValues.ServiceID and stores it in DatingGlobalValues.DatingProvider, overwriting the
 * value on each construction. The OK button and Handle return to the index page recorded on first
 * entry. Cancel goes back to sum entry. More opens the instruction.
 */
using System;
using Pages.Banner.Dating.Helpers;
using Pages.Banner.Dating;

namespace Integrator.States.Dating
{
    public class Dating_PrePayment : BasePageType<PrePaymentPage>, IAutoRefresh
    {
        public Dating_PrePayment(App app)
            : base(app)
        {
            Page = new PrePaymentPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
            // Runs every time this state is created, so the shared provider always matches the
            // current ServiceID.
            DatingGlobalValues.DatingProvider = app.UIDataLayerManager.GetProviderByServiceId(DatingGlobalValues.ServiceID);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            // Buttons not listed fall through the switch without effect.
            switch (obj)
            {
                case ControlButton.TransactionOkButton: Handle(); break;
                case ControlButton.TransactionCancelButton: Application.CurrentPageType = new Dating_EnterSumm(Application); break;
                case ControlButton.MoreButton: Application.CurrentPageType = new Dating_Instruction(Application); break;
            }
        }

        public override void Inicialize()
        {
            if (DatingGlobalValues.PaymentSystemIndexPage == null)
            {
                // Only the first entry point is recorded, so later dating pages keep the original
                // return target.
                DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            // Sixty, returned as a constant.
            get { return 60; }
        }

        /// <summary>
        /// Only the VELRELIN_Index and Regional_Index types are recognised; any other stored page
        /// leaves the current page unchanged.
        /// </summary>
        public void Handle()
        {
            if (DatingGlobalValues.PaymentSystemIndexPage != null)
            {
                if (DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
           get
           {
              return true;
           }
        }
    }
}

/*
 * Drives the prepayment page of the credit payment flow. The constructor resolves the provider for
 * the flow's service id into static state. Inicialize records the page the flow started from. The
 * right button returns there through the index factories, and the center button moves on to sum
 * entry.
 */
using ClientServer;
using Pages;
using Pages.Banner;
using Pages.Banner.ProBuisnessBank;
using Pages.Banner.ProBuisnessBank.Helpers;
using pelranix;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_PrePayment : BasePageType<PrePaymentPage>, IAutoRefresh
    {
        public PBB_PrePayment(App app)
            : base(app)
        {
            Page = new PrePaymentPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
            // The provider is looked up once, when the page is built, and kept in PBBGlobalValues
            // for later pages of the flow to share.
            PBBGlobalValues.PBBProvider = app.UIDataLayerManager.GetProviderByServiceId(PBBGlobalValues.ServiceID);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            switch (obj)
            {
                // The right button returns through Handle, so it follows the same return rules as
                // any other caller of Handle.
                case ControlButton.Right: Handle(); break;
                case ControlButton.Center: Application.CurrentPageType = new PBB_EnterSumm(Application); break;
            }
            return;
        }

        public override void Inicialize()
        {
            if (PBBGlobalValues.PaymentSystemIndexPage == null)
            {
                // The origin is recorded only if none is remembered yet. The first page of the
                // flow captures the page it was entered from, and later pages keep that value.
                PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            // This page reports 60 here, while KarTel_Main reports 45.
            get { return 60; }
        }

        /// <summary>
        /// Returns only to an VELRELIN or Regional index; for any other remembered page, or none,
        /// nothing changes.
        /// </summary>
        public void Handle()
        {
            if (PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    // The page is taken from the factory, not from the remembered object, so a
                    // cached or freshly rebuilt index is shown.
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

/*
 * Shows the HCB pre-payment page. Next goes on to the sum entry page; Back returns to the
 * payment-system index page that was current before this page's first visit.
 */
using Pages.Banner.HomeCreditBank;
using Pages;
using Pages.Banner.HomeCreditBank.Helpers;
using pelranix;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_PrePayment : BasePageType<PrePaymentPage>, IAutoRefresh
    {
        public HCB_PrePayment(App app)
            : base(app)
        {
            Page = new PrePaymentPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
            // Looks up the provider for HCBGlobalValues.ServiceID and stores it in
            // HCBGlobalValues, replacing any earlier value, each time this page is constructed.
            HCBGlobalValues.HCBProvider = app.UIDataLayerManager.GetProviderByServiceId(HCBGlobalValues.ServiceID);
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            switch (obj)
            {
                case ControlButton.Back:
                    this.Handle();
                    break;
                case ControlButton.Next:
                    this.Application.CurrentPageType = new HCB_EnterSumm(this.Application);
                    break;
            }
        }

        public override void Inicialize()
        {
            // Only a visit that finds no stored page records the previous page as the return
            // target; later visits keep the stored value while it is non-null.
            if (HCBGlobalValues.PaymentSystemIndexPage == null)
            {
                HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage { get { return 60; } }

        public void Handle()
        {
            // Only the two index types are recognised, and the index is rebuilt through its
            // factory; a null or other stored page leaves Back without effect.
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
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

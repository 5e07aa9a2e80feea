/*
 * Name-entry screen of the HomeCreditBank banner flow. Menu opens HCB_Main and NameButton advances
 * to HCB_Age. Handle, on timeout, returns to the VELRELIN or Regional index recorded as the flow's
 * origin.
 */
using Pages.Banner.HomeCreditBank;
using Pages.Banner.HomeCreditBank.Helpers;
namespace Integrator.States.HomeCreditBank
{
    public class HCB_Name : BasePageType<NamePage>, IAutoRefresh
    {
        public HCB_Name(App app)
            : base(app)
        {
            Page = new NamePage();
            Page.onControlButtonClick +=Page_onControlButtonClick;
        }
        private void Page_onControlButtonClick(Pages.Banner.HomeCreditBank.Helpers.ControlButton obj)
        {
            // These are two separate checks; any other button leaves the page unchanged.
            if (obj == ControlButton.Menu)
                Application.CurrentPageType = new HCB_Main(Application);
            if (obj == ControlButton.NameButton)
                Application.CurrentPageType = new HCB_Age(Application);            
        }  
        public override void Inicialize()
        {
            // The previous page is stored only when none is recorded yet, so the entry point
            // survives through later steps of the flow.
            if (HCBGlobalValues.PaymentSystemIndexPage == null)
            {
                HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }
        public int TimeOnPage
        {
            // A fixed value reported to the auto-refresh logic through IAutoRefresh.
            get { return 90; }
        }

        public void Handle()
        {
            // Returns only to an VELRELIN or Regional index; any other origin leaves the page
            // unchanged.
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

/*
 * Loading screen for the SpeedTrader banner flow. Inicialize stores the page the flow came from in
 * a shared static value, but only the first time. Handle, which runs on the page's TimeOut button
 * or by auto-refresh, returns to the VELRELIN or Regional index matching that stored origin.
 */
using Pages.Banner.SpeedTrader;
using Pages.Banner.SpeedTrader.Helpers;
namespace Integrator.States.Banner.SpeedTrader
{
    public class SpeedTrader_Loading : BaseSpeedTraderLoadingPageType<LoadingPage>, IAutoRefresh
    {
        public SpeedTrader_Loading(App app)
            : base(app)
        {
            Page = new LoadingPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(Pages.Banner.SpeedTrader.Helpers.ControlButton obj)
        {
            // Only the TimeOut control button is handled; any other button is ignored.
            if (obj == ControlButton.TimeOut)
                Handle();
        }

        public override void Inicialize()
        {
            // The origin is set only while it is empty, so the first screen of the flow keeps the
            // entry page and later screens do not overwrite it with each other.
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage == null)
            {
                SpeedTraderGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            get { return 180; }
        }

        public override void Handle()
        {
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage != null)
            {
                // The two checks are independent. An origin that is neither type leaves the
                // current page unchanged.
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

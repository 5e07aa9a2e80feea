/*
 * Main page state of the SpeedTrader banner, driven by MainPage control buttons. Registration and
 * password reminder call the web service synchronously with the shared phone. Each stores the
 * returned value, or -1 on any exception, in SpeedTraderGlobalValues.Result. A network-available
 * signal records availability and moves to the loading state when the network is up. Confirm opens
 * number entry for a fixed item under the index the flow started from, and that origin, captured
 * on Inicialize, also drives Handle.
 */
using System;
using pelranix;
using Pages.Banner.SpeedTrader;
using Pages.Banner.SpeedTrader.Helpers;
using Integrator.States.Banner.SpeedTrader;
using Integrator.States.HomeCreditBank;
using ClientServer;
using System.Windows;
using System.Windows.Media.Animation;
using devices;
using Integrator.States.SollaTro;
using RouterService;

namespace Integrator.States.SpeedTrader
{
    public class SpeedTrader_Main : BasePageType<MainPage>, IAutoRefresh
    {
        private WebServiceWrapper webService;
        public SpeedTrader_Main(App app)
            : base(app)
        {
            Page = new MainPage();
            Page.onControlButtonClick +=new Action<ControlButton>(Page_onControlButtonClick);
            // The web service reference is taken once at construction and used for every later
            // call from this state.
            webService = app.WebService;
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Cancel)
                Handle();
            if (obj == ControlButton.Registration)
            {
                try
                {
                    // The call blocks the button handler until the service answers or throws.
                    SpeedTraderGlobalValues.Result = webService.SpeedTraderRegistration(SpeedTraderGlobalValues.Phone);
                }
                catch
                {
                    // -1 is stored for any exception, so the stored value does not distinguish one
                    // kind of failure from another.
                    SpeedTraderGlobalValues.Result = -1;
                }
            }
            if (obj == ControlButton.RemindPassword)
            {
                try
                {
                    SpeedTraderGlobalValues.Result = webService.SpeedTraderRemindPassword(SpeedTraderGlobalValues.Phone);
                }
                catch
                {
                    SpeedTraderGlobalValues.Result = -1;
                }
            }
            if (obj == ControlButton.ListenerNetworkAvaliable)
            {
                // The stored flag is updated on every signal, true or false. The move to the
                // loading state happens only when the network is available.
                SpeedTraderGlobalValues.IsNetworkAvaliable = ConnectionWrapper.GetIsNetworkAvailable();
                if (ConnectionWrapper.GetIsNetworkAvailable())
                    Application.CurrentPageType = new SpeedTrader_Loading(Application);
            }
            if (obj == ControlButton.Confirm)
            {
                // Only VELRELIN and Regional origins are handled. From any other index, Confirm does
                // nothing.
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    // Both origins use the same item id; only the enter-number factory differs.
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(10118);
                    Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                }
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(10118);
                    Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                }
            }
        }

        public override void Inicialize()
        {
            // Set only while null, so a later Inicialize keeps the first recorded origin.
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage == null)
                SpeedTraderGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }


        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 900; }
        }

        public void Handle()
        {
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage != null)
            {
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

        #endregion
    }
}

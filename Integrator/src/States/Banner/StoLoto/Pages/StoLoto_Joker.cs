/*
 * Page state for the Joker ticket screen. The constructor starts a worker thread that runs
 * PrepareGame. That method sets jokerTicket and then clears GameIsLoading. At the same time a
 * one-second DispatcherTimer polls that flag and hands the ticket to the page through StopWait. It
 * does so once loading ends or MaxWaitTime is exceeded. Control buttons open the StoLoto main,
 * phone or message states. Inicialize records the entry page in SLGlobalValues for Handle to use.
 */
using System;
using System.Threading;
using System.Windows.Threading;

using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using pelranix;
using RouterService;
using Integrator.States.Banner.StoLoto.StoLoto;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_Joker : BasePageType<StoLoto_JokerPage>, IAutoRefresh
    {
        /// <summary>
        /// Stays null until PrepareGame succeeds, so StopWait receives null after a failed load or
        /// a timeout.
        /// </summary>
        private global::Pages.Banner.StoLoto.Helpers.Games.JokerTicket jokerTicket;
        private DispatcherTimer LoadingTimer;
        private int TimerCounter;

        /// <summary>
        /// Cleared by the worker thread when PrepareGame ends, whether it succeeded or not.
        /// </summary>
        private bool GameIsLoading = true;
        /// <summary>
        /// Counted in timer ticks of one second; also the base of TimeOnPage.
        /// </summary>
        private readonly int MaxWaitTime = 20;

        public StoLoto_Joker(App app)
            : base(app)
        {
            Page = new StoLoto_JokerPage();
            Page.onControlButtonClick += new Action<SLControlButton>(Page_onControlButtonClick);

            // The worker starts before the timer, so a fast load is caught on the first tick.
            new Thread(() => PrepareGame(app.WebService)).Start();

            LoadingTimer = new DispatcherTimer();
            LoadingTimer.Tick += new EventHandler(TimerTick);
            LoadingTimer.Interval = new TimeSpan(0, 0, 1);
            LoadingTimer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            TimerCounter++;

            // With MaxWaitTime 20, the counter first exceeds it on the 21st tick, so a slow load
            // is abandoned after about 21 seconds.
            if (TimerCounter > MaxWaitTime || !GameIsLoading)
            {
                LoadingTimer.Stop();
                Page.StopWait(jokerTicket);
            }
       }

        private void PrepareGame(WebServiceWrapper webService)
        {
            try
            {
                string a = "";
                StoLotoResponseParser hp = new StoLotoResponseParser(a);
                this.jokerTicket = hp.GetJokerTicket();
            }
            catch (Exception) 
            { 
                jokerTicket = null; 
            }
            
            GameIsLoading = false;
        }

        private void Page_onControlButtonClick(SLControlButton obj)
        {
            switch (obj)
            {
                case SLControlButton.MainMenuButton:
                    Application.CurrentPageType = new StoLoto_Main(Application);
                    break;
                case SLControlButton.CallButton:
                    Application.CurrentPageType = new StoLoto_Phone(Application);
                    break;
                // Every button other than main menu and call shows the service-unavailable
                // message.
                default:
                    string label = "Извините," + Environment.NewLine + 
                    "сервис «СТОЛОТО» временно недоступен. " + Environment.NewLine +  
                    "Попробуйте повторить операцию позднее.";
                    Application.CurrentPageType = new StoLoto_Message(Application, label);
                    break;
            }
        }

        public override void Inicialize()
        {
            // Only the first entry point is kept, so moving between StoLoto pages does not
            // overwrite where the customer came from.
            if (SLGlobalValues.PaymentSystemIndexPage == null)
            {
                SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            // 20 + 120 = 140.
            get { return MaxWaitTime + 120; }
        }

        /// <summary>
        /// Returns to the index of the payment system the customer entered from; when the stored
        /// page is neither VELRELIN nor Regional, the current page is not changed.
        /// </summary>
        public void Handle()
        {
            // If no index page was stored, every `is` test is false on null and nothing changes.
            if (SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (SLGlobalValues.PaymentSystemIndexPage is Regional_Index || SLGlobalValues.PaymentSystemIndexPage is Regional_Main || SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Stopping the timer ensures TimerTick no longer runs after the state is left.
            if (LoadingTimer != null)
            {
                LoadingTimer.Stop();
                LoadingTimer = null;
            }
        }
    }
}

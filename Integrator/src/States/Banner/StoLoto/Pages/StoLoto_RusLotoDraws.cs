/*
 * Shows the list of RusLoto draws. The draws are fetched on a background thread while a one-second
 * DispatcherTimer waits up to 20 ticks for loading to finish before passing the result to the
 * page's StopWait. From the list the user can buy a ticket for the chosen draw, go back to the
 * remembered index page or see an unavailable-service message. On Inicialize the previous page is
 * recorded as that index page if none is stored yet.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Integrator.States.Banner.StoLoto.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto;
using pelranix;
using System.Threading;
using System.Windows.Threading;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_RusLotoDraws : BasePageType<global::Pages.Banner.StoLoto.StoLoto_RusLotoDrawsPage>, IAutoRefresh
    {
        /// <summary>
        /// Filled by PrepareDraws on the loader thread; it is null if loading failed or has not
        /// finished.
        /// </summary>
        private global::Pages.Banner.StoLoto.Helpers.Games.StoLotoDraw[] Draws;

        private bool DrawsIsLoading = true;
        private readonly int MaxWaitTime = 20;
        private DispatcherTimer LoadingTimer;
        private int TimerCounter;

        public StoLoto_RusLotoDraws(App app)
            : base(app)
        {
            Page = new StoLoto_RusLotoDrawsPage();
            Page.onControlButtonClick += Page_onControlButtonClick;

            ThreadStart loadGame = new ThreadStart(() =>
                {
                    PrepareDraws(app.WebService);
                });

            new Thread(loadGame).Start();

            LoadingTimer = new DispatcherTimer();
            LoadingTimer.Tick += TimerTick;
            LoadingTimer.Interval = new TimeSpan(0, 0, 1);
            LoadingTimer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            TimerCounter++;
            // Ends the wait on the 21st tick, when the counter passes 20, or as soon as
            // DrawsIsLoading becomes false; StopWait may receive null.
            if (TimerCounter > MaxWaitTime || !DrawsIsLoading)
            {
                LoadingTimer.Stop();
                Page.StopWait(Draws);
            }
        }

        private void PrepareDraws(RouterService.WebServiceWrapper webService)
        {
            try
            {               
                string inputs = "";
                
                StoLotoResponseParser parser = new StoLotoResponseParser(inputs);
                Draws = parser.GetRusLotoDraws();
            }
            catch (Exception e)
            {             
                // A failure is logged and reduced to a null array, so the page still receives its
                // StopWait call from the timer.
                Logs.AddToProgrammerLog("PrepareDraws" + e.Message);
                Draws = null;
            }
            DrawsIsLoading = false;
        }

        void Page_onControlButtonClick(SLControlButton obj)
        {
            switch (obj)
            {
                case SLControlButton.Back:
                    Handle();
                    break;
                case SLControlButton.Buy:
                    // Starts a new RusLoto game with the draw number and draw time held in
                    // SLGlobalValues, then opens the ticket screen for the draw with the matching
                    // DrawNumber. First throws if Draws is null or holds no such draw, so a draw
                    // from the loaded list must have been selected before Buy.
                    SLGlobalValues.StartNewGame(
                        StoLotoGame.RusLoto,
                        SLGlobalValues.DrawNumber,
                        SLGlobalValues.DrawTime);

                    Application.CurrentPageType = new StoLoto_RusLoto(Application,
                        Draws.First(x => x.DrawNumber == SLGlobalValues.DrawNumber));
                    break;
                // Info shares the default branch, so it also shows the unavailable-service
                // message.
                case SLControlButton.Info:
                default:
                    {
                        string message = "Извините," + Environment.NewLine +
                        "сервис «СТОЛОТО» временно недоступен. " + Environment.NewLine +
                        "Попробуйте повторить операцию позднее.";

                        Application.CurrentPageType = new StoLoto_Message(Application, message);
                    }
                    break;
            }
        }

        public override void Inicialize()
        {
            if (SLGlobalValues.PaymentSystemIndexPage == null)
            {
                SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            // 20 + 120 gives 140 seconds on the page.
            get { return MaxWaitTime + 120; }
        }

        /// <summary>
        /// Goes to the VELRELIN or the Regional index factory, depending on the type of the
        /// remembered page; any other page, including null, leaves the screen unchanged.
        /// </summary>
        public void Handle()
        {
            if (SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (SLGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                SLGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        public override void Dispose()
        {
            // The timer is stopped after base disposal so that no later tick calls into the page.
            base.Dispose();
            if (LoadingTimer != null)
            {
                LoadingTimer.Stop();
                LoadingTimer = null;
            }
        }
    }
}

/*
 * Main lottery menu page. The constructor starts a background thread that builds four draw
 * objects, while a one-second DispatcherTimer waits; the timer hands the draws to the page when
 * loading ends or after 20 ticks. A button click starts a game with the chosen draw's number and
 * time and opens that game's page, and an unknown button shows an unavailable message. Handle
 * returns to the index page remembered in Inicialize, choosing the factory by that page's type.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using global::Pages.Banner.StoLoto.Helpers.Games;
using pelranix;
using RouterService;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_Main : BasePageType<StoLoto_MainPage>, IAutoRefresh
    {
        #region Variables

        /// <summary>
        /// Filled on the loading thread; each one stays null if building it threw.
        /// </summary>
        private StoLotoDraw drawFourOfTwenty, drawJoker, drawRusLoto, drawRusLotoNY;
        /// <summary>
        /// Ticks on the UI dispatcher, so StopWait is called on the page's thread.
        /// </summary>
        private DispatcherTimer LoadingTimer;
        /// <summary>
        /// Number of one-second ticks to wait for the draws; it also feeds TimeOnPage.
        /// </summary>
        private readonly int MaxWaitTime = 20;
        private WebServiceWrapper WebService;
        private int TimerCounter;
        /// <summary>
        /// Cleared by PrepareDraws once all four attempts are done, which stops the timer on its
        /// next tick.
        /// </summary>
        private bool DrawIsLoading = true;
        #endregion


        public StoLoto_Main(App app)
            : base(app)
        {
            Page = new StoLoto_MainPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
            WebService = app.WebService;
            new Thread(() => PrepareDraws()).Start();
            this.LoadingTimer = new DispatcherTimer();
            LoadingTimer.Tick += new EventHandler(TimerTick);
            LoadingTimer.Interval = new TimeSpan(0, 0, 1);
            LoadingTimer.Start();
        }


        private void TimerTick(object sender, EventArgs e)
        {
            // Example: with MaxWaitTime at 20, if loading never finishes, the 21st tick stops the
            // timer and passes on whatever draws exist, including nulls.
            TimerCounter++;
            if (TimerCounter > MaxWaitTime || !DrawIsLoading)
            {
                LoadingTimer.Stop();
                Page.StopWait(drawFourOfTwenty, drawJoker, drawRusLoto, drawRusLotoNY);
            }
        }

        private void PrepareDraws()
        {
            // Reset before loading, so it stays -1 when building drawRusLotoNY throws before its
            // number is stored.
            SLGlobalValues.NYDrawNumber = -1;

            string response;
            // Each draw is built in its own try block, so a failure sets only that draw to null
            // and the others still load.
            try
            {
                response = String.Empty;
                drawFourOfTwenty = new StoLoto.StoLotoResponseParser(response).GetStoLotoMainGame();
            }
            catch
            {
                drawFourOfTwenty = null;
            }

            try
            {
                response = String.Empty;
                drawJoker = new StoLoto.StoLotoResponseParser(response).GetStoLotoMainGame();
            }
            catch
            {
                drawJoker = null;
            }

            try
            {
                response = String.Empty;
                drawRusLoto = new StoLoto.StoLotoResponseParser(response).GetStoLotoMainGame();
            }
            catch
            {
                drawRusLoto = null;
            }

            try
            {
                response = String.Empty;
                drawRusLotoNY = new StoLoto.StoLotoResponseParser(response).GetStoLotoMainGame();
                // Stored only after the parse succeeds; a throw on the line above skips it and
                // leaves -1.
                SLGlobalValues.NYDrawNumber = drawRusLotoNY.DrawNumber;
            }
            catch
            {
                drawRusLotoNY = null;
            }
            // Set after all four attempts, whether they succeeded or not.
            DrawIsLoading = false;
        }

        /// <summary>
        /// Обработка кнопок экрана
        /// </summary>
        private void Page_onControlButtonClick(SLControlButton obj)
        {
            switch (obj)
            {
                case SLControlButton.Home:
                    Handle();
                    break;

                case SLControlButton.Button4_20:
                    {
                        // StartNewGame runs before the next page is constructed, so the game state
                        // is set when that page starts.
                        SLGlobalValues.StartNewGame(StoLotoGame.FourOfTwenty, drawFourOfTwenty.DrawNumber, drawFourOfTwenty.DrawTime);
                        Application.CurrentPageType = new StoLoto_FourOfTwenty(Application);
                    }
                    break;

                case SLControlButton.ButtonJoker:
                    {
                        SLGlobalValues.StartNewGame(StoLotoGame.Joker, drawJoker.DrawNumber, drawJoker.DrawTime);
                        Application.CurrentPageType = new StoLoto_Joker(Application);
                    }
                    break;

                case SLControlButton.ButtonRusLoto:
                    {
                        SLGlobalValues.StartNewGame(StoLotoGame.RusLoto, drawRusLoto.DrawNumber, drawRusLoto.DrawTime);
                        Application.CurrentPageType = new StoLoto_RusLoto(Application, drawRusLoto);
                    }
                    break;

                case SLControlButton.ButtonNYRusLoto:
                    {
                        // Starts the same game kind as the RusLoto button, but with the other
                        // draw, which is also passed to the page.
                        SLGlobalValues.StartNewGame(StoLotoGame.RusLoto, drawRusLotoNY.DrawNumber, drawRusLotoNY.DrawTime);
                        Application.CurrentPageType = new StoLoto_RusLoto(Application, drawRusLotoNY);
                    }
                    break;

                // Any button not listed above leads to a message page.
                default:
                    {
                        string msg = "Извините," + Environment.NewLine + "сервис «СТОЛОТО» временно недоступен. " + Environment.NewLine + "Попробуйте повторить операцию позднее.";
                        Application.CurrentPageType = new StoLoto_Message(Application, msg);
                    }
                    break;
            }
        }

        public override void Inicialize()
        {
            // Set only when null, so later visits within the flow keep the first remembered page.
            if (SLGlobalValues.PaymentSystemIndexPage == null)
                SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members
        public int TimeOnPage
        {
            // Example: 20 + 180 gives 200.
            get { return MaxWaitTime + 180; }
        }

        #endregion

        /// <summary>
        /// Возвращение на основной (рекламный) экран.
        /// </summary>
        public void Handle()
        {
            // Both checks run in turn; the stored page's type picks the VELRELIN or Regional index
            // factory, and if it matches neither, no navigation happens.
            if (SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }
            if (SLGlobalValues.PaymentSystemIndexPage is Regional_Index || SLGlobalValues.PaymentSystemIndexPage is Regional_Main || SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            // Stops the timer so no further ticks call StopWait after disposal; the loading thread
            // is left running.
            if (LoadingTimer != null)
            {
                LoadingTimer.Stop();
                LoadingTimer = null;
            }
        }
    }
}

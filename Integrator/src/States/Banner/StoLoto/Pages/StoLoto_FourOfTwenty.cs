/*
 * Shows the StoLoto four-of-twenty game screen and loads its ticket on a background thread, while
 * a one-second DispatcherTimer checks whether loading has finished. The loader clears
 * GameIsLoading when it is done, whether it succeeded or failed. The timer then hands the ticket
 * to the page's StopWait, and the ticket may be null. If loading runs past the wait limit, the
 * timer hands over whatever is loaded at that point. Control buttons lead to the info screen, to
 * purchase or to an unavailable-service message, and Handle returns to the remembered index page.
 */
using System;
using System.Windows.Controls;
using Integrator.States.Banner.StoLoto.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto;
using pelranix;
using System.Windows.Threading;
using System.Threading;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_FourOfTwenty : BasePageType<global::Pages.Banner.StoLoto.StoLoto_FourOfTwentyPage>, IAutoRefresh
    {
        private global::Pages.Banner.StoLoto.Helpers.Games.FourOfTwentyTicket fourOfTwentyTicket;

        private DispatcherTimer LoadingTimer;
        /// <summary>
        /// Counts timer ticks, one per second from construction onward.
        /// </summary>
        private int TimerCounter;
        private bool GameIsLoading = true;
        private readonly int MaxWaitTime = 20;

        public StoLoto_FourOfTwenty(App app)
            : base(app)
        {
            Page = new StoLoto_FourOfTwentyPage();
            Page.onControlButtonClick += Page_onControlButtonClick;

            ThreadStart loadGame = new ThreadStart(() =>
            {
                PrepareGame(app.WebService);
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
            // The test uses greater-than, so with MaxWaitTime 20 the timeout fires on the 21st
            // tick, about 21 seconds after the timer starts.
            if (TimerCounter > MaxWaitTime || !GameIsLoading)
            {
                LoadingTimer.Stop();
                Page.StopWait(fourOfTwentyTicket);
            }
        }

        private void PrepareGame(RouterService.WebServiceWrapper webService)
        {
            try
            {
                string inputs = "";
                StoLotoResponseParser parser = new StoLotoResponseParser(inputs);
                // An exception from the parser leaves the ticket null, and StopWait then receives
                // null.
                fourOfTwentyTicket = parser.GetFourOfTwentyTicket();
            }
            catch
            {
                fourOfTwentyTicket = null;
            }
            GameIsLoading = false;
        }

        void Page_onControlButtonClick(SLControlButton obj)
        {
            switch (obj)
            {
                case SLControlButton.Info:
                    Application.CurrentPageType = new StoLoto_Main(Application);
                    break;
                case SLControlButton.Buy:
                    Application.CurrentPageType = new StoLoto_Phone(Application);
                    break;
                // Every button other than Info and Buy shows the unavailable-service message.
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
            // The previous page is recorded as the index page to return to only when none is
            // stored yet; a page that is already recorded is kept.
            if (SLGlobalValues.PaymentSystemIndexPage == null)
                SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }
        
     	public int TimeOnPage
	    {
	        // 20 + 120 gives 140 seconds, which is longer than the loading wait.
	        get { return MaxWaitTime + 120; }
	    }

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
            base.Dispose();
            // Stopping the timer here keeps TimerTick from reaching the page after disposal, and
            // the null check makes a second Dispose harmless.
            if (LoadingTimer != null)
            {
                LoadingTimer.Stop();
                LoadingTimer = null;
            }
        }
    }
}

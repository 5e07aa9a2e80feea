/*
 * Russian Lotto ticket screen. The constructor starts a background thread that builds a
 * RusLotoTicket for the chosen draw, while a one-second DispatcherTimer on the UI thread polls for
 * completion. When loading finishes or the wait limit passes, the timer stops and hands the
 * ticket, possibly null, to the page's StopWait. Control buttons then lead to the StoLoto main
 * menu, the phone step, the draw list or a no-tickets message. Handle returns to the skin index
 * that the first Inicialize saved in SLGlobalValues.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Integrator.States;
using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers;
using global::Pages.Banner.StoLoto.Helpers.Games;
using RouterService;
using Integrator.States.Banner.StoLoto.StoLoto;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_RusLoto : BasePageType<StoLoto_RusLotoPage>, IAutoRefresh
    {
        private RusLotoTicket rlTicket;
        StoLotoDraw Draw;
        DispatcherTimer LoadingTimer;
        int TimerCounter;
        /// <summary>
        /// Set to false by PrepareGame on the worker thread whether or not the ticket was built,
        /// and read by TimerTick.
        /// </summary>
        bool GameIsLoading = true;
        /// <summary>
        /// Upper bound on timer ticks; it is also part of the TimeOnPage total.
        /// </summary>
        readonly int MaxWaitTime = 20;

        public StoLoto_RusLoto(App app, StoLotoDraw draw)
            : base(app)
        {
            Page = new StoLoto_RusLotoPage();
            Page.onControlButtonClick += new Action<SLControlButton>(Page_onControlButtonClick);
            Draw = draw;

            Thread thGetTicket = new Thread(() => { PrepareGame(app.WebService); });
            thGetTicket.Start();

            LoadingTimer = new DispatcherTimer();
            LoadingTimer.Tick += TimerTick;
            LoadingTimer.Interval = new TimeSpan(0, 0, 1);
            LoadingTimer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            TimerCounter++;
            // The counter is checked after incrementing, so with MaxWaitTime 20 a game that is
            // still loading is abandoned on the 21st tick, about 21 seconds after construction.
            if (TimerCounter > MaxWaitTime || !GameIsLoading)
            {
                LoadingTimer.Stop();
                Page.StopWait(rlTicket);
            }
        }

        private void PrepareGame(WebServiceWrapper webService)
        {
            try
            {
                string answer = "";
                rlTicket = new StoLotoResponseParser(answer).GetRusLotoTicket();
                rlTicket.Price = Draw.MinPrice;
            }
            catch { rlTicket = null; }
            GameIsLoading = false;
        }

        private void Page_onControlButtonClick(SLControlButton obj)
        {
            switch (obj)
            {
                case SLControlButton.Previous:
                    Application.CurrentPageType = new StoLoto_Main(Application);
                    break;
                case SLControlButton.Next:
                    Application.CurrentPageType = new StoLoto_Phone(Application);
                    break;
                case SLControlButton.Refresh:
                    Application.CurrentPageType = new StoLoto_RusLotoDraws(Application);
                    break;
                // Any other button value shows a message that no Russian Lotto tickets are
                // available right now.
                default:
                    string sWarning = "В данный момент нет доступных билетов" + Environment.NewLine +
                        "для лотереи «Русское лото». " + Environment.NewLine + "Попробуйте повторить операцию позднее.";
                    Application.CurrentPageType = new StoLoto_Message(Application, sWarning);
                    break;
            }
        }

        public override void Inicialize()
        {
            // Only the first state to initialize records the previous page, so later StoLoto
            // screens keep the page the lottery flow was entered from.
            if (SLGlobalValues.PaymentSystemIndexPage == null)
                SLGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }
        public int TimeOnPage
        {
            // With MaxWaitTime 20 this gives 20 + 120 = 140.
            get { return MaxWaitTime + 120; }
        }
        public void Handle()
        {
            // If the recorded page belongs to neither list, Handle leaves the current page
            // unchanged.
            if (SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index
                || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main
                || SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            if (SLGlobalValues.PaymentSystemIndexPage is Regional_Index
                || SLGlobalValues.PaymentSystemIndexPage is Regional_Main
                || SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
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
            // Stopping the timer here keeps further ticks from calling Page.StopWait after the
            // state is disposed.
            if (LoadingTimer != null)
            {
                LoadingTimer.Stop();
                LoadingTimer = null;
            }
        }
    }
}

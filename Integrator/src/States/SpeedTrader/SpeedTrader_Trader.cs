/*
 * Runs the SpeedTrader trader page. The constructor binds the view model's point collections to
 * the page. DownloadComplete waits for the start of a second and starts a one-second periodic
 * timer. Every tick updates the model, while a background thread refreshes chat data at seconds 0
 * and 59. Chat and Add always stop and dispose the timer and release the page resources; Handle
 * does so when a return page is stored. Inicialize records the index page to return to, and Handle
 * and Add use it to pick the matching VELRELIN or Regional page.
 */
using System;
using System.Collections.Generic;
using ClientServer.RenneBex;
using Pages.Banner.SpeedTrader.Helpers;
using Pages;
using Integrator.States.Banner.SpeedTrader.Helpers;
using System.Threading;
using System.Collections;
using Pages.Banner.SpeedTrader;

namespace Integrator.States.SpeedTrader
{
    public class SpeedTrader_Trader : BaseSpeedTraderTraderPageType<TraderPage>, IAutoRefresh
    {
        MMTimer mmTimer;
        /// <summary>
        /// Set while a chat refresh runs, so a tick whose thread starts during that time does not
        /// start another refresh.
        /// </summary>
        bool isExecute = false;
        DateTime dtnow = DateTime.Now;

        public SpeedTrader_Trader(App app)
            : base(app)
        {
            Page = new TraderPage();

            Page.onControlButtonClick += Page_onControlButtonClick;
            Page.DataContext = viewModel;
            var pageLocal = Page;
            pageLocal.SetDataPoints(viewModel.DataPoints);
            pageLocal.SetProfitPoints(viewModel.currentRateBar);
            pageLocal.SetHallTopPoints(viewModel.hallLineTop);
            pageLocal.SetHallBottomPoints(viewModel.hallLineBottom);
            pageLocal.VisualizeCreditBanner(app.clientsettings.ShowAnimation);
        }

        public override void DownloadComplete()
        {
            SetTimeToBeginingOfNextSecond();
            viewModel.SetCurrentTime(1);
            // Handle, Chat and Add call Stop on this timer, so they rely on DownloadComplete
            // having run first.
            mmTimer = new MMTimer();
            mmTimer.Mode = TimerMode.Periodic;
            mmTimer.Period = 1000;
            mmTimer.Tick += mmTimer_Tick;
            mmTimer.Start(); 
        }

        private void SetTimeToBeginingOfNextSecond()
        {
            dtnow = DateTime.Now;
            DateTime tm;
            // The target is the next second plus 100 ms: at 12:00:05.400 it is 12:00:06.100, a 700
            // ms sleep on the calling thread. At second 59, the next second wraps to 0 within the
            // same minute, so the target lies in the past and no sleep happens.
            tm = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.AddSeconds(1).Second, 100);
            if (tm.Subtract(dtnow).TotalMilliseconds > 0)
            {
                System.Threading.Thread.Sleep(tm.Subtract(dtnow));
            }
        }

        void mmTimer_Tick(object sender, EventArgs e)
        {
            System.Threading.Thread tr = new Thread(new ThreadStart(() =>
            {
                if (!isExecute)
                {
                    // Second % 59 is zero at seconds 0 and 59, so refreshes happen at two adjacent
                    // seconds each minute.
                    if (DateTime.Now.Second % 59 == 0)//Time interval
                    {

                        try
                        {
                            isExecute = true;
                            IList<string> Messages = Application.WebService.GetLastChatMessages();
                            IList<string> Users = Application.WebService.GetLoggedInUsers();
                            var pageLocal = Page;
                            DispatchService.Invoke(new Action(() =>
                            {
                                pageLocal.SetChatLastMessage(Messages);
                                pageLocal.SetLoggedInUsers(Users);
                            }));
                            // The flag is cleared on both success and failure, so a failed fetch
                            // does not block later refreshes.
                            isExecute = false;
                        }
                        catch
                        {
                            isExecute = false;
                        }
                    }
                }
            }));
            tr.Start();
            // The model update runs in the tick handler itself on every tick, not on the
            // background thread, whether or not a chat refresh started.
            this.viewModel.UpdateModel();
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            // Handle stops the timer only when a return index page has been stored.
            if (obj == ControlButton.Back)
            {
                //Остановка таймеров
                Handle();
            }
            if (obj == ControlButton.Chat)
            {
                // Marks the return to the main SpeedTrader page as coming from the game before
                // navigating there.
                SpeedTraderGlobalValues.FromGame = true;
                Application.CurrentPageType = new SpeedTrader_Main(Application);
                mmTimer.Stop();
                mmTimer.Dispose();
                Page.DisposeResources();
            }
            if (obj == ControlButton.Add)
            {
                // Both branches load item 10118 and open its number-entry page through the factory
                // that matches the stored index type; with neither type stored, the page stays,
                // but the timer is still stopped and the resources released.
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(10118L);
                    Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);
                }
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.LastItem = Application.UIDataLayerManager.GetItemById(10118L);
                    Application.CurrentPageType = Regional_EnterNumberFactory.getPage(Application.LastItem, Application);
                }
                mmTimer.Stop();
                mmTimer.Dispose();
                Page.DisposeResources();
            }
        }

        public override void Inicialize()
        {
            // Only a visit that finds no stored page records the previous page; later visits keep
            // the stored index while it is non-null.
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage == null)
            {
                SpeedTraderGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }
        /// <summary>
        /// 1080 seconds is 18 minutes.
        /// </summary>
        public int TimeOnPage{get { return 1080; }}

        public override void Handle()
        {
            // With no stored index page, Handle neither navigates nor stops the timer.
            if (SpeedTraderGlobalValues.PaymentSystemIndexPage != null)
            {
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (SpeedTraderGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                mmTimer.Stop();
                mmTimer.Dispose();
                Page.DisposeResources();
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

/*
 * Base for SpeedTrader trader pages: it builds the chart view model that derived pages bind to,
 * and once the page exists it fetches chat data in the background. Derived classes supply Handle
 * for leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using ClientServer.RenneBex;
using Pages;
using Pages.Banner.SpeedTrader;
using Pages.Banner.SpeedTrader.Helpers;
using Integrator.States.Banner.SpeedTrader;
using Integrator.States.Banner.SpeedTrader.Helpers;

namespace Integrator
{
    public abstract class BaseSpeedTraderTraderPageType<T> : BasePageType<T>, IAutoRefresh where T : Page, ISpeedTraderTrader, new()
    {
        /// <summary>
        /// Built in the constructor from the SpeedTraderGlobalValues measurements and daily rates
        /// as they are at that moment.
        /// </summary>
        public MainWindowViewModel viewModel;
        public abstract void Handle();

        protected BaseSpeedTraderTraderPageType(App app)
            : base(app)
        {
            viewModel = new MainWindowViewModel(SpeedTraderGlobalValues.meashurements, SpeedTraderGlobalValues.dailyCurrencyRates, null, 1000, 10, this.Application);
        }

        public override void Inicialize()
        {

        }

        public override void AfterCreate()
        {
            base.AfterCreate();

            ISpeedTraderTrader PageLocal = (ISpeedTraderTrader)Page;
            // The web service calls run on a new thread so the caller isn't blocked. The results
            // reach the page through DispatchService.Invoke. Any exception is swallowed, which
            // leaves the chat panels unchanged.
            System.Threading.Thread tr = new Thread(new ThreadStart(() =>
                                {
                                    try
                                    {
                                        IList<string> Messages = Application.WebService.GetLastChatMessages();
                                        IList<string> Users = Application.WebService.GetLoggedInUsers();
                                        DispatchService.Invoke(new Action(() =>
                                        {
                                            PageLocal.SetChatLastMessage(Messages);
                                            PageLocal.SetLoggedInUsers(Users);
                                        }));
                                    }
                                    catch
                                    { }
                                }));
            tr.Start();
        }

        /// <summary>
        /// Время жизни страницы в секундах
        /// </summary>
        public int TimeOnPage
        {
            // 1080 seconds is 18 minutes.
            get { return 1080; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

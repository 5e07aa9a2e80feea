/*
 * Loads the data for the speed-trader screen on a background thread while the loading page shows
 * progress, then switches to the trader page. AfterCreate starts the worker. CheckAndLoadData
 * signs in or creates a demo trader, fetches recent profits, top profits and daily currency rates,
 * and builds a short synthetic rate history. Only when every step succeeds does it hand the
 * results to SpeedTraderGlobalValues and change CurrentPageType through DispatchService. Before
 * each step the page gets a random extra line and a step title. A failing step leaves its error
 * text on the page and stops the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integrator.States.Banner.SpeedTrader.Helpers;
using Pages.Banner.SpeedTrader.Helpers;
using Pages;
using System.Windows.Threading;
using System.Windows.Controls;
using C = ClientServer.RenneBex;


namespace Integrator
{
    /// <summary>
    /// T must be a Page that implements ISpeedTraderLoading, which is what lets CheckAndLoadData
    /// cast Page to ISpeedTraderLoading without a runtime check.
    /// </summary>
    public abstract class BaseSpeedTraderLoadingPageType<T> : BasePageType<T>, IAutoRefresh
        where T: Page, ISpeedTraderLoading, new()
    {
        /// <summary>
        /// Left to derived classes; nothing in this class calls it.
        /// </summary>
        public abstract void Handle();

        protected BaseSpeedTraderLoadingPageType(App app)
            : base(app)
        {
            // The page is created in the constructor so that it already exists when AfterCreate
            // starts the worker that reads it.
            Page = new T();
        }
        public override void Inicialize() { }

        public override void AfterCreate()
        {
            base.AfterCreate();
            // The loading sequence runs on its own thread so the web-service calls do not block
            // the caller of AfterCreate; the thread is neither kept nor joined.
            System.Threading.Thread t = new System.Threading.Thread(CheckAndLoadData);
            t.Start();
        }


        private void CheckAndLoadData()
        {
            // The cast cannot fail because of the constraint on T.
            ISpeedTraderLoading loadingPage = (ISpeedTraderLoading)Page;
            // Every exception raised in this block ends up in the empty catch at the end of the
            // method. The thread then simply finishes, the page keeps whatever text was last set,
            // and CurrentPageType is not changed.
            try
            {

                // In demo mode a demo account is created; otherwise the trader is authorized with
                // the stored Phone and Password. In both cases a result below 1 counts as failure:
                // the error text is shown and an exception stops the sequence.
                if (SpeedTraderGlobalValues.isDemo)
                {
                    loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                    loadingPage.SetLoadText("Создание демо-счета");
                    if (Application.WebService.CreateDemoTrader() < 1)
                    {
                        loadingPage.SetAdditionalText("Не удалось создать демо трейдера.");
                        throw new Exception("Не удалось создать демо трейдера.");
                    }
                }
                else
                {
                    loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                    loadingPage.SetLoadText("Аутентификация трейдера");
                    if (Application.WebService.AuthorizeTrader(SpeedTraderGlobalValues.Phone, SpeedTraderGlobalValues.Password) < 1)
                    {
                        loadingPage.SetAdditionalText("Не верный логин/пароль трейдера.");
                        throw new Exception("Не верный логин/пароль трейдера.");
                    }
                }
                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Проверка связи с сервером");
               
                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Синхронизация времени");

                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Загрузка последних сделок");
                // The three fetch blocks follow one pattern. A null result sets the error text and
                // throws. Any exception, including that one or one thrown by the web service, is
                // replaced in the catch by a new Exception with the same message.
                IList<string> lastProfits = null;
                try
                {
                    lastProfits = Application.WebService.GetLastTraderProfit();
                    if (lastProfits == null)
                    {
                        loadingPage.SetAdditionalText("Ошибка загрузки последних сделок");
                        throw new Exception("Ошибка загрузки последних сделок");
                    }
                }
                catch
                {
                    throw new Exception("Ошибка загрузки последних сделок");
                }
                
                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Загрузка топов трейдеров");
                IList<string> maxProfits = null;
                try
                {
                    maxProfits = Application.WebService.GetMaxTraderProfit();
                    if (maxProfits == null)
                    {
                        loadingPage.SetAdditionalText("Ошибка загрузки топов трейдеров");
                        throw new Exception("Ошибка загрузки топов трейдеров");
                    }
                }
                catch
                {
                    throw new Exception("Ошибка загрузки топов трейдеров");
                }
                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Загрузка служебной информации");
                // These daily rates supply both the bounds and the starting values for the
                // synthetic history built below.
                IList<C.DailyCurrencyRate> dailyCurrencyRates = null;
                try
                {
                    dailyCurrencyRates = Application.WebService.GetDailyCurrencyDates();
                    if (dailyCurrencyRates == null)
                    {
                        loadingPage.SetAdditionalText("Ошибка загрузки служебной информации");
                        throw new Exception("Ошибка загрузки служебной информации");
                    }
                }
                catch
                {
                    throw new Exception("Ошибка загрузки служебной информации");
                }

                loadingPage.SetAdditionalText(LoadingText.GetRandomString());
                loadingPage.SetLoadText("Загрузка последних курсов");
                List<C.Measurement> measurements = new List<C.Measurement>();
                try
                {
                    // The balance response is built locally rather than fetched, so the balance,
                    // points and rate history below come from these values and the generators.
                    C.CurrencyRateBalanceResponse balanceResponse = new C.CurrencyRateBalanceResponse();
                    balanceResponse.Balance = 1000;
                    balanceResponse.Balls = 0;
                    balanceResponse.CurrentDateTime = DateTime.Now;

                    // One generator per currency ID 1 to 5, bounded by that currency's
                    // MinCurrencyRate and MaxCurrencyRate. If any of these IDs is absent from
                    // dailyCurrencyRates, First throws InvalidOperationException, which the catch
                    // below turns into the last-rates error.
                    SimpleCurrencyGenerator cg1 = new SimpleCurrencyGenerator(dailyCurrencyRates.First(x => x.CurrencyID == 1).MinCurrencyRate, dailyCurrencyRates.First(x => x.CurrencyID == 1).MaxCurrencyRate);
                    SimpleCurrencyGenerator cg2 = new SimpleCurrencyGenerator(dailyCurrencyRates.First(x => x.CurrencyID == 2).MinCurrencyRate, dailyCurrencyRates.First(x => x.CurrencyID == 2).MaxCurrencyRate);
                    SimpleCurrencyGenerator cg3 = new SimpleCurrencyGenerator(dailyCurrencyRates.First(x => x.CurrencyID == 3).MinCurrencyRate, dailyCurrencyRates.First(x => x.CurrencyID == 3).MaxCurrencyRate);
                    SimpleCurrencyGenerator cg4 = new SimpleCurrencyGenerator(dailyCurrencyRates.First(x => x.CurrencyID == 4).MinCurrencyRate, dailyCurrencyRates.First(x => x.CurrencyID == 4).MaxCurrencyRate);
                    SimpleCurrencyGenerator cg5 = new SimpleCurrencyGenerator(dailyCurrencyRates.First(x => x.CurrencyID == 5).MinCurrencyRate, dailyCurrencyRates.First(x => x.CurrencyID == 5).MaxCurrencyRate);
                    List<C.CurrencyRate> rates = new List<C.CurrencyRate>();

                    // Each currency's daily CurrencyRate is the seed for its first generated
                    // value.
                    decimal c1 = dailyCurrencyRates.First(x => x.CurrencyID == 1).CurrencyRate;
                    decimal c2 = dailyCurrencyRates.First(x => x.CurrencyID == 2).CurrencyRate;
                    decimal c3 = dailyCurrencyRates.First(x => x.CurrencyID == 3).CurrencyRate;
                    decimal c4 = dailyCurrencyRates.First(x => x.CurrencyID == 4).CurrencyRate;
                    decimal c5 = dailyCurrencyRates.First(x => x.CurrencyID == 5).CurrencyRate;

                    // Eleven rows are produced (i = 0..10), stamped now, now minus 1 s, down to
                    // now minus 10 s. Each value comes from GetCurrencyRate applied to the
                    // previous value of the same currency.
                    for (int i = 0; i < 11; i++)
                    {
                        C.CurrencyRate currencyRate = new C.CurrencyRate()
                        {
                            DateValue = DateTime.Now.AddSeconds((-1) * i),
                            Currency1 = cg1.GetCurrencyRate(c1),
                            Currency2 = cg2.GetCurrencyRate(c2),
                            Currency3 = cg3.GetCurrencyRate(c3),
                            Currency4 = cg4.GetCurrencyRate(c4),
                            Currency5 = cg5.GetCurrencyRate(c5)
                        };
                        // Feeding each new value back in makes every row continue from the one
                        // before it, rather than restarting from the daily rate.
                        c1 = currencyRate.Currency1;
                        c2 = currencyRate.Currency2;
                        c3 = currencyRate.Currency3;
                        c4 = currencyRate.Currency4;
                        c5 = currencyRate.Currency5;
                        rates.Add(currencyRate);
                    }
                    balanceResponse.CurrencyRates = rates.ToArray();
                    if (balanceResponse != null)
                    {
                        // The fixed starting balance of 1000 and points of 0 become the global
                        // values.
                        SpeedTraderGlobalValues.Balance = balanceResponse.Balance;
                        SpeedTraderGlobalValues.Balls = balanceResponse.Balls;

                        // Each of the 11 rows yields 5 measurements, one per CurrencyType 1 to 5,
                        // giving 55 entries. Row i is stamped CurrentDateTime minus i seconds, and
                        // each value is rounded to 4 decimal places; for example, 47.123456
                        // becomes 47.1235.
                        for (int i = 0; i < balanceResponse.CurrencyRates.Length; i++)
                        {
                            measurements.Add( new C.Measurement() { CurrencyType = 1, DateTime = balanceResponse.CurrentDateTime.AddSeconds((-1)*i).Truncate(), Value = Math.Round(balanceResponse.CurrencyRates[i].Currency1, 4) });
                            measurements.Add(new C.Measurement() { CurrencyType = 2, DateTime = balanceResponse.CurrentDateTime.AddSeconds((-1) * i).Truncate(), Value = Math.Round(balanceResponse.CurrencyRates[i].Currency2, 4) });
                            measurements.Add(new C.Measurement() { CurrencyType = 3, DateTime = balanceResponse.CurrentDateTime.AddSeconds((-1) * i).Truncate(), Value = Math.Round(balanceResponse.CurrencyRates[i].Currency3, 4) });
                            measurements.Add(new C.Measurement() { CurrencyType = 4, DateTime = balanceResponse.CurrentDateTime.AddSeconds((-1) * i).Truncate(), Value = Math.Round(balanceResponse.CurrencyRates[i].Currency4, 4) });
                            measurements.Add(new C.Measurement() { CurrencyType = 5, DateTime = balanceResponse.CurrentDateTime.AddSeconds((-1) * i).Truncate(), Value = Math.Round(balanceResponse.CurrencyRates[i].Currency5, 4) });
                        }
                        // Sorting by DateTime puts the oldest second first. Row 10 therefore leads
                        // and row 0 ends the list, so the first generated row is the newest point.
                        measurements.Sort((m1, m2) =>
                            {
                                return m1.DateTime.CompareTo(m2.DateTime);
                            });
                    }
                    else
                    {
                        for (int i = 0; i < 11; i++)
                        {
                            measurements.Add(new C.Measurement() { CurrencyType = 1, DateTime = DateTime.Now.AddSeconds((-1) * i).Truncate(), Value = 47.3M });
                            measurements.Add(new C.Measurement() { CurrencyType = 2, DateTime = DateTime.Now.AddSeconds((-1) * i).Truncate(), Value = 47.3M });
                            measurements.Add(new C.Measurement() { CurrencyType = 3, DateTime = DateTime.Now.AddSeconds((-1) * i).Truncate(), Value = 47.3M });
                            measurements.Add(new C.Measurement() { CurrencyType = 4, DateTime = DateTime.Now.AddSeconds((-1) * i).Truncate(), Value = 47.3M });
                            measurements.Add(new C.Measurement() { CurrencyType = 5, DateTime = DateTime.Now.AddSeconds((-1) * i).Truncate(), Value = 47.3M });
                        }
                        measurements.Sort((m1, m2) =>
                        {
                            return m1.DateTime.CompareTo(m2.DateTime);
                        });
                    }

                    if (balanceResponse == null)
                    {
                        loadingPage.SetAdditionalText("Ошибка загрузки последних курсов");
                        throw new Exception("Ошибка загрузки последних курсов");
                    }

                }
                catch(Exception)
                {
                    // Reached on any failure in this block, such as a missing currency ID or a
                    // null daily-rates list. The text is shown and a new exception aborts the
                    // sequence.
                    loadingPage.SetAdditionalText("Ошибка загрузки последних курсов");
                    throw new Exception("Ошибка загрузки последних курсов");
                }

                // The collected data is published and the page is switched through DispatchService
                // rather than directly on the worker thread.
                DispatchService.BeginInvoke(() =>
                    {
                        SpeedTraderGlobalValues.meashurements = measurements;
                        SpeedTraderGlobalValues.dailyCurrencyRates = dailyCurrencyRates;
                        SpeedTraderGlobalValues.LastProfits = lastProfits;
                        SpeedTraderGlobalValues.MaxProfits = maxProfits;

                        // CurrentPageType is changed only after all four globals are assigned.
                        Application.CurrentPageType = new States.SpeedTrader.SpeedTrader_Trader(Application);
                    });
            }
            catch(Exception)
            {
            }
        }



        #region IAutoRefresh Members

        public int TimeOnPage
        {
            // Fixed value of 180 reported through IAutoRefresh.
            get { return  180; }
        }

        public bool MayBeRefresh
        {
            // Always reports that refresh is allowed.
            get { return true; }
        }

        #endregion
    }
}

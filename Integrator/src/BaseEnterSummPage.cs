/*
 * Abstract base for amount-entry page states. It builds the page of type T and fills it with
 * provider limits, commission figures, the account number and printer status, then turns on the
 * bill validator and coin acceptor once the page has loaded. Money arrives through the
 * application's onEscrow event, which is subscribed in Inicialize and removed in Dispose; each
 * event queues a redraw of the sums on the page's dispatcher. Leaving goes through
 * BeforeNavigateOnNextPage, which records the sum, stops the acceptors and disposes the page.
 * Subclasses supply Handle and the commission-button reaction, and can use the fiscal-mode helpers
 * to pick their next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using UI;
using ClientServer;
using pelranix.Incomplete;

namespace Integrator
{
    public abstract class BaseEnterSummPage<T> : BasePageType<T>, IAutoRefresh, IEnterMoney where T : System.Windows.Controls.Page, Pages.IEnterSummPage, new()
    {
        /// <summary>
        /// Taken from Application.LastItem in the constructor; it stays null when the last item is
        /// not a ProviderItem, and Inicialize reads its limits and service id without a null check.
        /// </summary>
        protected ProviderItem SelectedProvider { get; set; }

        /// <summary>
        /// Seconds before auto-refresh is considered once money has been inserted; MAX_PAGE_TIME2
        /// (900 s) is the hard limit used while money is still arriving.
        /// </summary>
        protected readonly int MAX_PAGE_TIME = 300;
        protected readonly int MAX_PAGE_TIME2 = 300 * 3;
        /// <summary>
        /// Starts a day in the past, so before any money arrives the "money in the last 30 seconds"
        /// test in MayBeRefresh is false.
        /// </summary>
        protected DateTime LastMoney = DateTime.Now.AddDays(-1);
        /// <summary>
        /// Starts five seconds back, so the first pay click already passes the one-second spacing
        /// check.
        /// </summary>
        protected DateTime LastPayClick = DateTime.Now.AddSeconds(-5);
        protected BaseEnterSummPage(App app)
            : base(app)
        {
            // Subclasses may assign Page again in their own constructors; whatever instance is
            // assigned last is the one the rest of the class works with.
            Page = new T();

            if (Application.LastItem is ProviderItem)
            {
                SelectedProvider = (ProviderItem)Application.LastItem;
            }
            // Registers the active payment for the current service and account as soon as the
            // state is created, before Inicialize runs.
            IncompletePaymentWrapper.CreateActivePayment(Application.CurrentServiceId, Application.CurrentAccountNumber);
        }

        public override void Inicialize()
        {
            // A blacklisted account leaves through Handle before any setup, so onEscrow is never
            // subscribed and the page shows no sums.
            if (GlobalBlackList.InList(Application.CurrentAccountNumber))
            {
                Handle();
                return;
            }

            PlaySound("EnterSum.wav");

            // The where clause guarantees Page implements IEnterSummPage, so this cast holds; the
            // two as casts below yield null for pages without the extended interfaces.
            Pages.IEnterSummPage page = (Pages.IEnterSummPage)Page;

            Pages.ILegalSupportPayPage page2 = Page as Pages.ILegalSupportPayPage; // Нужно для VELRELIN_EnterSummEx & Regional_EnterSummEx
            Pages.IEnterSummAdvancedPage advancedPage = Page as Pages.IEnterSummAdvancedPage; // Нужно для VELRELIN_EnterSummEx & Regional_EnterSummEx
            
            page.onCommissionButtonClick += esPage_onCommissionButtonClick;
            page.MinPaymentSumm = SelectedProvider.MinPaymentSumm;
            try
            {
                // A non-zero terminal-wide cap replaces the provider's maximum; if reading the
                // setting throws, the provider's maximum is used instead.
                if (Application.clientsettings.MaxTerminalPaymentSumm != 0)
                    page.MaxPaymentSumm = Application.clientsettings.MaxTerminalPaymentSumm;
                else
                    page.MaxPaymentSumm = SelectedProvider.MaxPaymentSumm;
            }
            catch
            {
                page.MaxPaymentSumm = SelectedProvider.MaxPaymentSumm;
            }

            page.CurrenSumm = Application.CurrentPaymentSum;
            // The to-be-credited amount goes through the commission calculator with the current
            // service, time and coin sum, so a sum carried over from earlier shows its net value
            // straight away.
            page.AmountToSumm = Application.Commission.Get_Amount_To(Application.CurrentPaymentSum, Application.CurrentServiceId, DateTime.Now, Application.CurrentPaymentSumCoin);

            page.CurrentSummEPM = 0;

            page.SetNumber(Application.CurrentAccountNumber);
            page.SetProvider(SelectedProvider);
            {
                var info = Application.GetCommissionString(SelectedProvider.Service_Id);
                page.SetCommissionInfo(info);
            }
            if (advancedPage != null)
            {
                advancedPage.ShowCommissionOnPage = Application.clientsettings.ShowCommission;
            }

            IList<Comissions.CommissionTextDescription> descriptions = Application.GetCommissionDescriptions(SelectedProvider.Service_Id);
            page.SetCommissionInfo(descriptions);
            #region Оформление миксера

            // счетчик чеков
            TerminalData.Data.Increment();

            string txt = string.Empty;
            // With no printer, the page tells the customer the terminal number and receipt number
            // in place of a printed receipt; with a printer the text is cleared.
            if (Application.PrinterForMainForm == null)
            {
                txt += string.Format("Терминал временно не печатает чеки. Номер терминала: {0}. Номер квитанции: {1}.", PersonData.Data.Terminal_id, TerminalData.Data.Last_receipt);
                page.SetPrinterText(txt);
            }
            else
            {
                page.SetPrinterText("");
            }
            #endregion

            // Paired with the unsubscription in Dispose; without it a disposed page would keep
            // receiving escrow events.
            Application.onEscrow += HandleCall;
            
            // Legal-support mode is shown only when the page supports it, the setting is on, and
            // the integrator runs in fiscal-server mode.
            if (page2 != null && Application.clientsettings.LegalSupport && Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.FiscalServer)
            {
                page2.SetLegalSupport();
            }
        }
        public override void DownloadComplete()
        {
            // Все сделано теперь включаем Валидатор и монетник
            Application.ActivateValidator();
            Application.ActivateCoinAcceptor();
            // Runs after the acceptors are enabled; a matching pin code sets the sum and redraws
            // the page at once.
            ActivatePinCode();
        }

        protected abstract void esPage_onCommissionButtonClick();

        public abstract void Handle();
        /// <summary>
        /// Exceptions from unsubscribing or from the base dispose are logged and swallowed, so
        /// navigation away is not interrupted.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                Application.onEscrow -= HandleCall;
                // Уничтожение страницы. Задача разработчика корректно освобождать ресурсы.
                base.Dispose();
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("SPECIAL!!! EnterSumm Dispose", ex);
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Rejects the click by throwing, either when the application refuses it or when less
            // than 10,000,000 ticks (one second) have passed since the last accepted click.
            if (!Application.PayButtonClick())
                throw new Exception("Нельзя защитывать клик!");
            var now = DateTime.Now;
            if ((now - LastPayClick).Ticks < 10000000L)
            {
                throw new Exception("Нельзя защитывать клик. Слишком рано!");
            }
            // Only accepted clicks move the timestamp, so rejected clicks do not extend the wait.
            LastPayClick = now;
        }

        public override void BeforeNavigateOnNextPage()
        {
            // Stores the amount before the acceptors stop, so later pages see what was inserted up
            // to this point.
            Application.LastPaymentSumm = Application.CurrentPaymentSum;

            if (Application.Wallet != null && Application.Wallet.WT == devices.WalletType.CASHCODE)
            {
                Logs.AddToProgrammerLog("CashFlow.BeforeNavigateOnNextPage");
                // For a CashCode wallet the validator is switched off only when it is not already
                // stopping; the coin acceptor is switched off in every case.
                if (!Application.Wallet.MustStop)
                {
                    Logs.AddToProgrammerLog("CashFlow.BeforeNavigateOnNextPage.DesactivateValidator");
                    Application.DesactivateValidator();
                }
            }
            Application.DesactivateCoinAcceptor();
            // The page is disposed only when its type implements IDisposable; otherwise nothing is
            // released here.
            var page = Page as IDisposable;
            if (page != null) page.Dispose();
        }

        /// <summary>
        /// Online fiscalization applies only in fiscal-server mode with a fiscal server present.
        /// FiscalOnlineAll and FiscalOfflineAutomatic always require it; FiscalOfflineByRules asks
        /// the group rules with the payment sum as a decimal, and a negative group id leaves the
        /// answer false.
        /// </summary>
        protected bool IsFiscalOnlineRequired()
        {
            bool fiscalOnline = false;
            if (Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.FiscalServer
                && FiscalizationSettingsManager.Instance.IsFiscalServerExists)
            {
                var fsp = pelranix.FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer;
                if (fsp.Mode == FiscalTerminalMode.FiscalOnlineAll || fsp.Mode == FiscalTerminalMode.FiscalOfflineAutomatic)
                    fiscalOnline = true;

                if (fsp.Mode == FiscalTerminalMode.FiscalOfflineByRules) // вот тут проверим групповое правило
                {
                    int groupItemId = Application.UIDataLayerManager.GetItemGroupId(Application.LastItem);
                    if (groupItemId >= 0)
                        fiscalOnline = FiscalizationSettingsManager.Instance.IsMatchRules(groupItemId,
                                                                                          Convert.ToDecimal(Application.CurrentPaymentSum));
                }
            }
            return fiscalOnline;
        }

        /// <summary>
        /// True only in fiscal-server mode with a fiscal server present and one of the two preview
        /// modes set.
        /// </summary>
        protected bool IsFiscalPreviewRequired()
        {
            bool isFiscalPreview = false;
            if (Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.FiscalServer
                    && FiscalizationSettingsManager.Instance.IsFiscalServerExists)
            {
                var fsp = pelranix.FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer;
                if (fsp.Mode == pelranix.FiscalTerminalMode.FiscalPreviewOfflineAutomatic
                    || fsp.Mode == pelranix.FiscalTerminalMode.FiscalPreviewOnlineAll)
                    isFiscalPreview = true;
            }
            return isFiscalPreview;
        }

        /// <summary>
        /// True when the integrator is in fiscal-server mode and legal support is switched on;
        /// unlike the checks above, a fiscal server need not be present.
        /// </summary>
        protected bool IsLegalSupportFiscalServer()
        {
            bool retVal = false;
            if (Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.FiscalServer &&
                Application.clientsettings.LegalSupport)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Метод проверяет является ли выбранный номер пинкодом, если да то немедленно устанавливаем сумму пинкода как сумму платежа
        /// </summary>
        protected void ActivatePinCode()
        {
            try
            {
                // The pin value is read from the "pin=" parameter of the account string and
                // converted to a long; a non-numeric value throws and is only logged by the catch
                // below.
                if (Application.CurrentAccountNumber.Contains("pin="))
                {
                    var sp = new StringParser(Application.CurrentAccountNumber);
                    var pinStr = sp.GetParamValue("pin");
                    var pin = Convert.ToInt64(pinStr);
                    var p = pelranix.PinCodeBase.GetItemByPinCode(pin);
                    if (p != null && !p.IsUsed)
                    {
                        // The code is marked used and saved before the sum is applied, so the same
                        // pin cannot be redeemed a second time.
                        p.IsUsed = true;
                        pelranix.PinCodeBase.Save();
                        // The fractional part is dropped, e.g. a pin worth 150.75 sets the sum to
                        // 150.
                        Application.CurrentPaymentSum = (int)Math.Truncate(p.Summ);
                        this.HandleCall(Application.CurrentPaymentSum);
                    }
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("BaseEnterSummPage.ActivatePinCode()");
            }
        }


        #region IAutoRefresh
        public int TimeOnPage
        {
            get
            {
                return 180;
            }
        }
        /// <summary>
        /// Worked cases: no money always allows refresh; at 200 s with money it does not; at 400 s
        /// with the last bill 10 s ago it does not, but at 950 s it does; at 400 s with the last
        /// bill 60 s ago it does.
        /// </summary>
        public bool MayBeRefresh
        {
            get
            {
                if (Application.CurrentPaymentSum == 0)
                {
                    return true;
                }

                #region OLoLo
                if (DateTime.Now.Subtract(createTime) > TimeSpan.FromSeconds(MAX_PAGE_TIME))
                {
                    var now = DateTime.Now;
                    var diff = now.Subtract(LastMoney);
                    // The diff > zero test means a LastMoney later than now is treated as no
                    // recent money.
                    if (diff > TimeSpan.Zero && diff < TimeSpan.FromSeconds(30))
                    {
                        if (DateTime.Now.Subtract(createTime) > TimeSpan.FromSeconds(MAX_PAGE_TIME2))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                #endregion
            }
        }
        #endregion

        #region IEnterMoney

        /// <summary>
        /// The value is not used here; UpdateSumms reads the running total from
        /// Application.CurrentPaymentSum. BeginInvoke queues the update on the page's dispatcher
        /// thread, and LastMoney feeds the refresh rules.
        /// </summary>
        public virtual void HandleCall(int value)
        {
            LastMoney = DateTime.Now;
            Page.Dispatcher.BeginInvoke((Delegate)new System.Threading.ThreadStart(UpdateSumms));
        }

        void UpdateSumms()
        {
            var page = (Pages.IEnterSummPage)Page;
            page.CurrenSumm = Application.CurrentPaymentSum;
            page.CurrentSummEPM = Application.CurrentPaymentSum;

            bool pp = false;
            try
            {
                // A failing whitelist lookup is treated as not whitelisted; a whitelisted account
                // is credited the full sum without commission.
                pp = BlackAndWhiteLists.ExistsInWhiteList(Application.CurrentAccountNumber);
            }
            catch { }
            if (pp)
            {
                page.AmountToSumm = Application.CurrentPaymentSum;
                return;
            }

            page.AmountToSumm = Application.Commission.Get_Amount_To(Application.CurrentPaymentSum, Application.CurrentServiceId, DateTime.Now, Application.CurrentPaymentSumCoin);
            if (Application.clientsettings.PaymentForTerminal && Application.GetCurrentCountry == Country.Rossiya)
            {
                // Only sums strictly between 10 and 200 lose 10 on all three displays, e.g. 100
                // shows as 90; exactly 10 or 200 keep the commission-based amount.
                if (Application.CurrentPaymentSum > 10 && Application.CurrentPaymentSum < 200)
                {
                    page.CurrenSumm = Application.CurrentPaymentSum - 10;
                    page.CurrentSummEPM = Application.CurrentPaymentSum - 10;
                    page.AmountToSumm = Application.CurrentPaymentSum - 10;
                }
            }
        }
        #endregion

    }
}

/*
 * Defines the page states for smart-safe payment acceptance, the SlotLoto game selection screen,
 * duplicate-receipt printing and Regional travel number entry. Each state owns a WPF page, reacts
 * to its events and moves the kiosk on by assigning Application.CurrentPageType. The SlotLoto base
 * keeps the credit balance and flags in GLobalSlotsSettings and adds escrowed cash through
 * Application.onEscrow. It records cash taken and prizes as signed SafePayment rows in
 * PaymentBase. Duplicate printing looks the payment up on a delegate thread and reports back
 * through the page's SetStatus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using pelranix;
using UI;
using UISlotControl;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Base for accept pages. The page is created in the constructor, shows the current payment
    /// sum, and DownloadComplete submits the payment through Application.Payment_Accept.
    /// </summary>
    public abstract class BaseSmartSafeAccept<T> : BasePageType<T>, Integrator.IAutoRefresh
        where T : System.Windows.Controls.Page, Pages.IPaymentAcceptPage, new()
    {
        public abstract void Handle();
        protected BaseSmartSafeAccept(App app)
            : base(app)
        {
            Page = new T();
            // Any active incomplete payment is cleared as the accept state is built, before its
            // own payment is submitted.
            pelranix.Incomplete.IncompletePaymentWrapper.ClearActivePayment();
        }

        public override void Inicialize()
        {
            try
            {
                Pages.IPaymentAcceptPage page = (Pages.IPaymentAcceptPage)Page;

                page.CurrentSumm = Application.CurrentPaymentSum;
                // Both displayed amounts get the same value, CurrentPaymentSum; a failure here is
                // only logged.
                page.CurrentSummEPM = Application.CurrentPaymentSum;
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog(ex);
            }
        }

        public override void DownloadComplete()
        {
            try
            {
                decimal realSumA;
                decimal realSumE;
                string TransactionNumber;
                string ReceiptNumber;
                // The out values are discarded; errors are logged, not thrown, so a failed accept cannot
                // break page loading.
                Application.Payment_Accept(out realSumA, out realSumE, out TransactionNumber, out ReceiptNumber);
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog("BaseSmartSafeAccept.DownloadComplete()", ex);
            }
        }

        public override void Dispose()
        {
            try
            {
                // Exceptions from the base disposal are swallowed.
                base.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public virtual int TimeOnPage
        {
            // The stay on this page is short: 2, against 120 for game selection and 150 for
            // duplicate printing.
            get { return 2; }
        }

        public virtual bool MayBeRefresh
        {
            get { return true; }
        }
    }

    public class SmartSafe_PaymentAccept : BaseSmartSafeAccept<Pages.SmartSafe.Accept>
    {
        public SmartSafe_PaymentAccept(App app) : base(app) { }

        public override void DownloadComplete()
        {
            try
            {
                // A zero sum skips the accept call, but the validator is deactivated either way;
                // any exception here is swallowed.
                if (Application.CurrentPaymentSum != 0)
                    base.DownloadComplete();
                Application.DesactivateValidator();
            }
            catch (Exception)
            {
            }
        }

        public override void Handle()
        {
            try
            {

                // Leaves for the smart-safe index; if that fails, the error is logged and the
                // state stays.
                Application.CurrentPageType = SmartSafe_IndexFactory.GetInstance(Application);
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog("Handle()", ex);
            }
        }
    }
}

namespace Integrator.States.Base.SlotLoto
{
    #region SlotLoto

    /// <summary>
    /// Game selection screen shared by themes. Subclasses supply the target states through the
    /// abstract properties, and this class handles cash intake, withdrawals of the credit balance
    /// and fetching stored credits.
    /// </summary>
    public abstract class BaseSelectGamePage : BasePageType<Pages.CommonPages.SlotLoto.SelectGame>, IAutoRefresh, IEnterMoney, IDisposable
    {
        protected abstract IBaseState IndexPage { get; }
        protected abstract IBaseState SlotPage { get; }
        protected abstract IBaseState MobileWinPage { get; }
        protected abstract IBaseState ContactWinPage { get; }
        protected abstract IBaseState AgreePage { get; }
        protected abstract IBaseState RulesPage { get; }
        
        /// <summary>
        /// Set while the stored-credits request runs. While it is true, the withdrawal, game
        /// selection and exit actions are ignored.
        /// </summary>
        protected bool WebRequestIsRunning { get; set; }
        protected BaseSelectGamePage(App app) : base(app)
        {
            // The shown balance starts from the shared GLobalSlotsSettings.Balance, so it carries
            // over between SlotLoto states.
            Page = new Pages.CommonPages.SlotLoto.SelectGame(app.clientsettings.SlotLotoToPhone, app.clientsettings.SlotLotoToContact);
            Page.onExitButtonClick += Page_onExitButtonClick;
            Page.onSelectGame += Page_onSelectGame;
            Page.SetBalanceValue(GLobalSlotsSettings.Balance);
            Page.onControlButtonClick += Page_onControlButtonClick;
            // Once the stored-credits fetch has run, its button starts hidden, and the IsSafe
            // branch refuses to run it again while the flag stays set.
            if (GLobalSlotsSettings.FromSlotoLotoAlreadyExecuted)
            {
                Page.SetFromSlotLotoButton(Visibility.Hidden);
            }
        }

        protected void Page_onControlButtonClick(Pages.CommonPages.SlotLoto.ButtonType obj)
        {
            // Every withdrawal branch is ignored while a web request runs or the wallet is busy.
            // To phone needs a non-zero balance and at least one game played.
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.ToPhone && !WebRequestIsRunning && !ValidatorIsBusy)
            {
                if (GLobalSlotsSettings.Balance != 0)
                {
                    if (GLobalSlotsSettings.Game)
                    {
                        // AddPaymentToDB zeroes CurrentPaymentSum in its finally block, so
                        // CurrentPaymentSum must be set to the balance after that call, not
                        // before.
                        AddPaymentToDB();
                        GLobalSlotsSettings.IsSlotLotoPrize = false;
                        Application.CurrentPaymentSum = GLobalSlotsSettings.Balance;
                        Application.CurrentPageType = MobileWinPage;
                    }
                    else
                    {
                        Page.SetInfoMessage("Нельзя выводить кредиты не сыграв!");
                    }
                    
                }
                else
                {
                    Page.SetInfoMessage("У Вас нет кредитов для вывода на телефон!");
                }
            }
            // To contact needs at least 100 credits: a balance of 99 shows the minimum-sum
            // message, while 100 passes.
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.ToContact && !WebRequestIsRunning && !ValidatorIsBusy)
            {
                if (GLobalSlotsSettings.Balance >= 100)
                {
                    if (GLobalSlotsSettings.Game)
                    {
                        AddPaymentToDB();
                        Application.CurrentPaymentSum = GLobalSlotsSettings.Balance;
                        Application.CurrentPageType = ContactWinPage;
                    }
                    else
                    {
                        Page.SetInfoMessage("Нельзя выводить кредиты не сыграв!");
                    }
                    
                }
                else
                {
                    Page.SetInfoMessage("Минимальная сумма вывода - 100 кредитов");
                }
            }
            // To safe does not require a game to have been played. It records the cash taken, then
            // sends the whole balance as a prize.
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.ToSafe && !WebRequestIsRunning && !ValidatorIsBusy)
            {
                if (GLobalSlotsSettings.Balance != 0)
                {
                    AddPaymentToDB();
                    GLobalSlotsSettings.IsSlotLotoPrize = true;
                    Application.CurrentPaymentSum = GLobalSlotsSettings.Balance;
                    // Prize reads the CurrentPaymentSum set just above. For example, a balance of
                    // 250 gives a prize payment of 250, both gross and net.
                    Prize();
                    // Only the VELRELIN, Regional and Loto themes have a return target here; with any
                    // other theme the page stays.
                    if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN_Theme)
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    }
                    if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional_Theme)
                    {
                        Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    }
                    if (Application.UIDataLayerManager.CurrentTheme == Theme.Loto)
                    {
                        Application.CurrentPageType = new Integrator.States.LotoTheme.LotoTheme_Index(Application);
                    }
                }

                else
                {
                    Page.SetInfoMessage("У Вас нет кредитов для вывода в кабинет хранения");
                }


            }
            // Both flags are set here, before the background call starts, so a second tap while it
            // starts does nothing.
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.IsSafe && !WebRequestIsRunning && !GLobalSlotsSettings.FromSlotoLotoAlreadyExecuted)
            {
                WebRequestIsRunning = true;
                GLobalSlotsSettings.FromSlotoLotoAlreadyExecuted = true;
                // Delegate BeginInvoke runs GetMoneyFromSlotLoto on a thread-pool thread, so the
                // UI does not wait for the web service.
                new Action(GetMoneyFromSlotLoto).BeginInvoke(null, null);
            }
            // Agree and Info do not check the busy flags.
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.Agree)
            {
                Application.CurrentPageType = AgreePage;
            }
            if (obj == Pages.CommonPages.SlotLoto.ButtonType.Info)
            {
                // Marks that the rules page was opened from this screen.
                GLobalSlotsSettings.GoneFromSelectGamePage = true;

                Application.CurrentPageType = RulesPage;
            }
        }

        /// <summary>
        /// Runs off the UI thread, so page updates go through Page.Dispatcher. The returned amount
        /// is added to the balance; for example, a balance of 40 and money of 60 gives 100, and the
        /// new balance is shown.
        /// </summary>
        protected void GetMoneyFromSlotLoto()
        {
            WebRequestIsRunning = true;
            GLobalSlotsSettings.FromSlotoLotoAlreadyExecuted = true;
            try
            {
                int money = Application.WebService.SlotLotoGetMoney(GLobalSlotsSettings.PhoneNumber, GLobalSlotsSettings.PinCode);
                GLobalSlotsSettings.Balance += money;
                // With zero the balance is unchanged, so only the message is shown.
                if (money == 0)
                {
                    Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => Page.SetInfoMessage("У Вас нет средств в кабинете хранения")));
                }
                else
                {
                    Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() =>
                                                {
                                                    Page.SetInfoMessage(string.Format("Средства в размере {0} кредитов забраны из кабинета хранения", money));
                                                    Page.SetBalanceValue(GLobalSlotsSettings.Balance);
                                                }));
                }
            }
            catch
            {
                // Any exception shows a generic error message, and the request flag is still
                // cleared below.
                Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => Page.SetInfoMessage("Во время выполнения запроса произошла ошибка")));
            }
            // Reached on success and on failure, so the screen's actions unlock in both cases.
            WebRequestIsRunning = false;
         }

        protected void Page_onSelectGame(SlotsTypeEnum obj)
        {
            if (!WebRequestIsRunning && !ValidatorIsBusy)
            {
                // The chosen slot type is stored in the shared GLobalSlotsSettings before
                // switching to SlotPage.
                GLobalSlotsSettings.SlotsType = obj;
                Application.CurrentPageType = SlotPage;
            }

        }

        protected void Page_onExitButtonClick()
        {
            // Exit follows the same rule as Handle, so it only leaves when the balance is zero.
            Handle();
        }

        public override void DownloadComplete()
        {
            // Cash intake runs only while this page is shown: both acceptors start here and stop
            // in BeforeNavigateOnNextPage.
            Application.ActivateValidator();
            Application.ActivateCoinAcceptor();
        }

        public override void BeforeNavigateOnNextPage()
        {
            Application.DesactivateValidator();
            Application.DesactivateCoinAcceptor();
        }

        public override void Inicialize()
        {
            // Escrow events feed HandleCall. Dispose removes the handler again; without that, a
            // disposed state would keep adding escrowed cash to the balance.
            Application.onEscrow += HandleCall;
        }

        public override void Dispose()
        {
            try
            {
                // The handler is removed first; any exception from that or from the base disposal
                // is swallowed.
                Application.onEscrow -= HandleCall;
                base.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public int TimeOnPage
        {
            get { return 120; }
        }

        public void Handle()
        {
            // With credits left or a request or wallet still busy, the state stays on the page. On
            // leaving, pending cash is recorded after the index state has been assigned.
            if (GLobalSlotsSettings.Balance == 0 && !WebRequestIsRunning && !ValidatorIsBusy)
            {
                Application.CurrentPageType = IndexPage;
                AddPaymentToDB();
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        public void HandleCall(int value)
        {
            // Each escrow event raises both the playable balance and PaymentSumm, the amount
            // AddPaymentToDB later records. For example, two events of 50 on a zero balance give
            // 100 in both.
            GLobalSlotsSettings.Balance += value;
            GLobalSlotsSettings.PaymentSumm += value;
            // Only the display update is marshalled to the page's dispatcher; the counters change
            // on the calling thread.
            Page.Dispatcher.BeginInvoke(new System.Threading.ThreadStart(() => Page.SetBalanceValue(GLobalSlotsSettings.Balance)));
        }

        protected virtual void AddPaymentToDB()
        {
            try
            {
                // Nothing is written when no cash was taken, but CurrentPaymentSum is still zeroed
                // in finally.
                if (GLobalSlotsSettings.PaymentSumm != 0)
                {

                    // Increment runs before Last_transaction and Last_receipt are read for this
                    // payment.
                    TerminalData.Data.Increment();
                    decimal realSumA = (decimal)GLobalSlotsSettings.PaymentSumm;
                    decimal realSumE = realSumA;
                    // The net amount is 85% under the Loto theme and 94% otherwise, so 200 taken
                    // gives 170 or 188.
                    if (Application.UIDataLayerManager.CurrentTheme == Theme.Loto)
                    {
                        realSumE = realSumA * 0.85m;
                    }
                    else
                    {
                        realSumE = realSumA * 0.94m;
                    }
                    string accountNumber = "***";
                    // The "sign" placeholder is replaced on the next line by a signature computed
                    // over this payment, so all its fields must be final before that call.
                    ClientServer.SafePayment safePayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction, "1002", accountNumber, realSumA, realSumE, TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login, "2", "");

                    safePayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), safePayment);

                    // A false result is only logged. Exceptions propagate to the caller, though
                    // CurrentPaymentSum is still zeroed.
                    if (PaymentBase.Add_Payment(safePayment))
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                safePayment.TransactionNumber, safePayment.ReceiptNumber, safePayment.AmountFrom, safePayment.AmountTo, safePayment.ServiceID, safePayment.AccountNumber));
                    else
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                safePayment.TransactionNumber, safePayment.ReceiptNumber, safePayment.AmountFrom, safePayment.ServiceID, safePayment.AccountNumber));
                }
            }
            finally
            {
                Application.CurrentPaymentSum = 0;
            }
        }

        protected virtual bool ValidatorIsBusy
        {
            get
            {
                // A missing wallet counts as not busy.
                if (Application.Wallet != null)
                    if (Application.Wallet.IsBusy)
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Records CurrentPaymentSum as a prize payment to the player's phone number, with no net
        /// reduction. The current payment is cleared afterwards, even on failure.
        /// </summary>
        protected virtual void Prize()
        {
            try
            {
                TerminalData.Data.Increment();
                // CurrentServiceId and CurrentAccountNumber are stored on Application as well as
                // used for this payment.
                Application.CurrentServiceId = "4500";
                decimal realSumA = (decimal)Application.CurrentPaymentSum;
                decimal realSumE = realSumA ;
                Application.CurrentAccountNumber = GLobalSlotsSettings.PhoneNumber;
                ClientServer.SafePayment safePayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction, Application.CurrentServiceId, Application.CurrentAccountNumber,
                                                            realSumA, realSumE, TerminalData.Data.Last_receipt,
                                                            DateTime.Now, PersonData.Data.Terminal_id, "sign",
                                                            PersonData.Data.Login, "3",
                                                            "Выигрыш.");
                safePayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), safePayment);

                if (PaymentBase.Add_Payment(safePayment))
                    Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            safePayment.TransactionNumber, safePayment.ReceiptNumber, safePayment.AmountFrom, safePayment.AmountTo, safePayment.ServiceID, safePayment.AccountNumber));
                else
                    Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                            safePayment.TransactionNumber, safePayment.ReceiptNumber, safePayment.AmountFrom, safePayment.ServiceID, safePayment.AccountNumber));
            }
            catch
            {
                // Any failure is reduced to a fixed log line; the exception itself is not logged.
                pelranix.Logs.AddToProgrammerLog("Перечичление выигрыша");
            }
            finally
            {
                Application.ClearCurrentPayment();
            }
        }
    }

    #endregion SlotLoto
}

namespace Integrator.States.Regional.SlotLoto
{
    #region SlotLoto

    /// <summary>
    /// Regional targets for the game screen. Every property except IndexPage builds a new state on
    /// each read.
    /// </summary>
    public class Regional_SelectGame : Integrator.States.Base.SlotLoto.BaseSelectGamePage
    {
        public Regional_SelectGame(App app) : base(app) { }

        protected override IBaseState IndexPage
        {
            get { return Regional_IndexFactory.GetInstance(Application); }
        }

        protected override IBaseState SlotPage
        {
            get { return new Integrator.States.Regional.SlotLoto.Regional_SlotsPage(Application); }
        }

        protected override IBaseState MobileWinPage
        {
            get { return new Integrator.States.Regional.SlotLoto.Regional_WinTransfer(Application); }
        }

        protected override IBaseState ContactWinPage
        {
            get { return new Integrator.States.Regional.SlotLoto.Regional_WinTransferContact(Application); }
        }

        protected override IBaseState AgreePage
        {
            get { return new Integrator.States.Regional.SlotLoto.Regional_AgreePage(Application); }
        }

        protected override IBaseState RulesPage
        {
            get
            {
                return new Integrator.States.Regional.SlotLoto.Regional_RulesPage(Application);
            }
        }
    }

    #endregion SlotLoto
}

namespace Integrator
{
    #region Regional

    /// <summary>
    /// Base for duplicate-receipt pages. The page raises onPrintCheck, the lookup runs on a
    /// delegate thread, and CallbackMethod prints the receipt or reports why not through SetStatus.
    /// </summary>
    public abstract class BasePrintCheckDuplicatePageType<T> : BasePageType<T>, Integrator.IAutoRefresh
        where T : System.Windows.Controls.Page, Pages.IPrintCheckDuplicatePage, new()
    {
        /// <summary>
        /// Has the same signature as GetCheckDuplicateData, so that method can be run
        /// asynchronously with BeginInvoke and EndInvoke.
        /// </summary>
        private delegate Dictionary<int, string> AsyncMethodCaller(DateTime paymentDate, long? receiptNumber, string phoneNumber);

        /// <summary>
        /// Last lookup result, keyed by field number; each callback overwrites it.
        /// </summary>
        private Dictionary<int, string> data;

        public abstract void Handle();
        protected BasePrintCheckDuplicatePageType(App app)
            : base(app)
        {
            Page = new T();
        }

        public override void Inicialize()
        {
            T page = Page;
            // Printing is offered only when a main printer is set, and the callback checks again
            // before printing.
            page.CanPrint = Application.PrinterForMainForm != null;
            ((Pages.IPrintCheckDuplicatePage)Page).onPrintCheck += new Action<CheckDuplicateParams>(PrintCheck);
        }

        void PrintCheck(object info)
        {
            CheckDuplicateParams param = (CheckDuplicateParams)info;
            string msg = null;
            // IsSuccess reports that the request was queued, not that a payment was found; the
            // outcome arrives later through SetStatus.
            param.IsSuccess = this.PrintCheckDuplicateData(param.Date, param.ReceiptID, param.PhoneNumber, out msg);
            param.Msg = msg;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 150; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion IAutoRefresh Members

        protected Dictionary<int, string> GetCheckDuplicateData(DateTime paymentDate, long? receiptNumber, string phoneNumber)
        {
            return Application.GetCheckDuplicateData(paymentDate, receiptNumber, phoneNumber);
        }

        protected bool PrintCheckDuplicateData(DateTime paymentDate, long? receiptNumber, string phoneNumber, out string msg)
        {
            bool res = true;
            msg = "Запрос отправлен на обработку. Пожалуйста подождите.";
            AsyncMethodCaller caller = new AsyncMethodCaller(this.GetCheckDuplicateData);
            // No state object is passed, because the callback recovers the delegate from the
            // IAsyncResult.
            caller.BeginInvoke(paymentDate, receiptNumber, phoneNumber, new AsyncCallback(CallbackMethod), null);
            return res;
        }

        void CallbackMethod(IAsyncResult ar)
        {
            System.Runtime.Remoting.Messaging.AsyncResult result = (System.Runtime.Remoting.Messaging.AsyncResult)ar;
            AsyncMethodCaller caller = (AsyncMethodCaller)result.AsyncDelegate;

            // EndInvoke returns the lookup result and rethrows any exception the lookup raised.
            data = caller.EndInvoke(ar);
            // Null means the lookup failed, while an empty dictionary means nothing matched.
            if (data == null)
            {
                T page = Page;
                page.SetStatus(false, "Ошибка поиска платежа. Извините за неудобства");
            }
            else if (data.Count == 0)
            {
                T page = Page;
                page.SetStatus(false, "Платеж с указанными параметрами не найден");
            }
            else
            {
                try
                {
                    if (Application.PrinterForMainForm != null)
                    {
                        // Keys used: 1 receipt number, 2 account, 3 address, 4 date, 5 and 6
                        // amounts, 7 service name. A missing key throws and ends in the
                        // print-error status.
                        string AccountNumber = new AccountNumberFormater(0).GetAccountNumberLabel(data[2]);
                        if (!string.IsNullOrEmpty(AccountNumber) && AccountNumber.Contains("Номер телефона/счета:"))
                            AccountNumber = AccountNumber.Replace("Номер телефона/счета:", string.Empty);
                        string ServiceName = data[7];
                        string Address = data[3];
                        DateTime dt = Convert.ToDateTime(data[4]);
                        decimal SumA = ConvertStringToDecimal(data[5]);
                        decimal SumB = ConvertStringToDecimal(data[6]);
                        string Number = AccountNumber;
                        string TerminalID = PersonData.Data.Terminal_id.ToString();
                        string ReceiptNumber = data[1];
                        // These agent details must all be present; only SupportPhone is optional
                        // and defaults to empty.
                        string Performer = Application.AgentDetailsDictionary["Performer"];
                        string Performer_TYN = Application.AgentDetailsDictionary["Performer_TYN"];
                        string Owner_Phone = Application.AgentDetailsDictionary["Owner_Phone"];
                        string Address_1 = Application.AgentDetailsDictionary["Address"];
                        string AddCheckText = Application.AgentDetailsDictionary["AddCheckText"];
                        bool ShortCheck = Application.clientsettings.ShortCheck;
                        bool LongCheck = Application.clientsettings.LongCheck;

                        // Country is left at its default value.
                        ClientServer.Country country = default(ClientServer.Country);
                        int PrintEmptyLine = Application.clientsettings.PrintEmptyLine;
                        int? CurrentInterfaceTheme = Application.clientsettings.CurrentInterfaceTheme;
                        int currentGroupId = Application.UIDataLayerManager.GetItemGroupId(Application.LastItem);
                        string support_phone = string.Empty;
                        if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone"))
                        {
                            support_phone = Application.AgentDetailsDictionary["SupportPhone"];
                        }
                        string text = pelranix.ChecksAndText.GetCheckText(ServiceName, Address, dt, SumA, SumB, Number, TerminalID, ReceiptNumber, Performer, Performer_TYN, Owner_Phone, Address_1, AddCheckText, ShortCheck, LongCheck, country, PrintEmptyLine, CurrentInterfaceTheme, currentGroupId, support_phone, null, "Default", "Default", false, "", false);

                        // Printing is asynchronous, and success is reported as soon as it is
                        // queued.
                        Application.AsyncPrint(text);

                        T page = Page;
                        page.SetStatus(true, "Найден платеж с указанными параметрами. Идет печать чека");
                    }
                    else
                    {
                        T page = Page;
                        page.SetStatus(false, "Платеж с указанными параметрами найден. Печать временно невозможна.");
                    }
                }
                catch (Exception ex)
                {
                    T page = Page;
                    page.SetStatus(false, "Найден платеж с указанными параметрами. Ошибка при печати чека");
                    // The stack trace and the message are logged as two separate entries.
                    Logs.AddMessageToLog("message ex.StackTrace:" + ex.StackTrace);
                    Logs.AddMessageToLog("message ex.Message:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Accepts either decimal separator. It first parses with commas turned into dots, then
        /// with dots turned into commas, using the current culture, and returns 0 if both fail. For
        /// example, "12,50" becomes 12.50 under a culture using either separator.
        /// </summary>
        private decimal ConvertStringToDecimal(string inputStr)
        {
            decimal value = 0;
            if (!Decimal.TryParse(inputStr.Replace(",", "."), out value))
            {
                Decimal.TryParse(inputStr.Replace(".", ","), out value);
            }
            return value;
        }
    }

    public class Regional_PrintCheckDuplicate : BasePrintCheckDuplicatePageType<Pages.Regional.PrintCheckDuplicate>
    {
        public Regional_PrintCheckDuplicate(App app) : base(app) { }

        /// <summary>
        /// Handle goes to the Regional index, while Menu and Back below create a new Regional_Main.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if ((obj is VELRELINNavigationButton_Menu) || (obj is VELRELINNavigationButton_Back))
                {
                    Application.CurrentPageType = new Regional_Main(Application);
                    return;
                }

            }
        }
    }

    public class Regional_TravelEnterNumber : BaseEnterNumberIndividualPageType<Pages.Regional.TravelOperation>
    {
        public Regional_TravelEnterNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {
            // The page starts prefilled with the given account number.
            Page.SetNumber(accountnumber);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if ((obj is VELRELINNavigationButton_Menu) || (obj is VELRELINNavigationButton_Back))
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // LastItem must be a ProviderItem. Providers that need authorization go to
                    // Regional_Authorization, all others straight to Regional_Validate.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    else
                        Application.CurrentPageType = new Regional_Validate(Application);
                    return;
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed after the base step.
            Page.Dispose();
        }
    }

    #endregion Regional
}

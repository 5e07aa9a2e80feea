/*
 * Drives the authorization step of a payment. A background thread asks the web service to check
 * the account, and for most services the sum too. It then passes the reply to the UI thread, which
 * fills the status text and enables or disables the confirm button. For some services the reply
 * drives a recalculation of the amounts, and for invoice services a detailed breakdown is built
 * into the payment grid. Confirming builds a CreatePaymentWorker, asks before repeating a payment
 * already in the base, prints or fiscalizes the receipt according to the client settings, and
 * closes the host window. The shared PaymentPage carries the amounts: authorization may overwrite
 * its AmountFrom and AmountTo, and the confirm handler reads them back.
 */
namespace WinClient.UI.PaymentWindows
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Navigation;
    using Comissions;
    using Common.Cashregisters;
    using ClientServer;
    using Core;
    using Core.Schedulers;
    using Core.Workers;
    using DataLayer;
    using devices;
    using WinClient.Helpers;
    using ClientSettings = WinClient.Helpers.ClientSettings;
    using pelranix.Fiscal;
    using Pages.OnlineXamlResult;
    using WebServices;
    using pelranix;

    /// <summary>
    /// Interaction logic for Authorization.xaml
    /// </summary>
    public partial class Authorization : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of the provider, account number and amounts. SetResultAuthorization may rewrite
        /// its amounts before confirmBtn_Click reads them.
        /// </summary>
        private PaymentPage paymentPage;
        /// <summary>
        /// When true, confirming prints one receipt per payment in worker.Payments instead of a
        /// single worker.Payment.
        /// </summary>
        private bool needPaymentSplit;
        /// <summary>
        /// Assigned only in ShowInvoiceAuthorizationResult. For invoice providers the confirm
        /// handler reads its ParseError, TotalSum and TotalAccount.
        /// </summary>
        private IOnlineResultXamlBuilder xamlBuilder;

        private string _providerImage;
        private string _providerName;
        private ClientSettings clientSettings;
        /// <summary>
        /// Receives the failure message from RegisterPayment. Other failures write to the
        /// globalError text block instead.
        /// </summary>
        private string GlobalError = String.Empty;

        /// <summary>
        /// Sets the title and binding sources first, so the page shows the provider before the
        /// check completes. The online check then runs on a separate thread while the constructor
        /// finishes filling the page.
        /// </summary>
        public Authorization(PaymentPage paymentPage, bool needPaymentSplit)
        {
            this.paymentPage = paymentPage;
            this.needPaymentSplit = needPaymentSplit;
            this.clientSettings = new ClientSettings();
            Title = "Оплата услуг - " + paymentPage.ProviderItem.Label;
            ProviderImage = paymentPage.ProviderItem.Image;
            ProviderName = paymentPage.ProviderItem.Label;
            this.InitializeComponent();

            // Runs the network call off the UI thread so the page stays responsive. Every UI
            // update from SetResultAuthorization therefore goes through the Dispatcher.
            System.Threading.Thread thr = new System.Threading.Thread(new System.Threading.ThreadStart(SetResultAuthorization));
            thr.Start();

            this.confirmAnswer.Content = "Подтвердить платеж?";

            // Fills the amount labels and the account grid from the values PaymentPage holds at
            // this moment. A later recalculation changes PaymentPage, not these labels.
            ShowPaymentInfo();
        }

        /// <summary>
        /// Picks the message and success flag from the service reply and hands both to
        /// ShowAuthorizationResult. The one exception is invoice providers, which go to
        /// ShowInvoiceAuthorizationResult. Only a successful check enables the confirm button.
        /// </summary>
        public void SetResultAuthorization()
        {
            string authtext = String.Empty;
            bool success = false;

            // Without a network the request is not attempted, and confirm stays disabled.
            if (!ConnectionWrapper.GetIsNetworkAvailable())
            {
                ShowAuthorizationResult("Нет связи с интернетом", false);
                return;
            }

            try
            {
                WebServiceWrapper ws = new WebServiceWrapper();
                // These two service ids are checked by account only. Every other id also sends
                // AmountTo for verification.
                if (paymentPage.ProviderItem.Service_Id == "4406f" || paymentPage.ProviderItem.Service_Id == "6055")
                {
                    success = ws.OnlineCheckNumber(paymentPage.ProviderItem.Service_Id, paymentPage.AccountNumber, out authtext);
                }
                else
                {
                    success = ws.OnlineCheckNumberWithSum(paymentPage.ProviderItem.Service_Id, paymentPage.AccountNumber, paymentPage.AmountTo, out authtext);
                }
            }
            catch
            {
                // Any exception from the web service shows this message with success false, so
                // confirm is disabled.
                ShowAuthorizationResult("Клиринговый центр временно недоступен. Повторите позднее.", false);
                return;
            }

            string res = string.Empty;
			
            if (success)
            {
                // Проверка платежей МГТС-Интернет
                if (paymentPage.ProviderItem.Service_Id == "4542" || paymentPage.ProviderItem.Service_Id == "4323")
                {
                    // Берем сумму, пересчитываем коммиссию, затраты округляем до целого вверх и подтверждаем снова
                    int startIndex = authtext.IndexOf("К оплате без учета комиссии: ");
                    int endIndex = authtext.LastIndexOf(" руб.");
                    // Rejects replies where the prefix is missing or the last " руб." does not
                    // come after it. In that case the raw reply is shown and confirm stays
                    // disabled.
                    if (startIndex < 0 || endIndex < startIndex + "К оплате без учета комиссии: ".Length)
                    {
                        ShowAuthorizationResult(authtext, false);
                        return;
                    }
                    startIndex += "К оплате без учета комиссии: ".Length;
                    // The amount text lies between the prefix and the last " руб.". For example,
                    // "К оплате без учета комиссии: 123.45 руб." yields "123.45".
                    string result = authtext.Substring(startIndex, endIndex - startIndex);
                    decimal amountFrom = paymentPage.AmountFrom;
                    decimal amountTo = paymentPage.AmountTo;
                    if (!String.IsNullOrEmpty(result))
                    {
                        // Tries a dot and then a comma as the decimal separator, so the amount
                        // parses under either culture setting. If both fail, the reply is shown
                        // and confirm stays disabled. An empty result
                        // keeps the amount already on the payment page.
                        if (!decimal.TryParse(result.Replace(",", "."), out amountTo))
                        {
                            if (!decimal.TryParse(result.Replace(".", ","), out amountTo))
                            {
                                ShowAuthorizationResult(authtext, false);
                                return;
                            }
                        }
                    }
                    try
                    {
                        // A zero or negative amount skips the commission step and keeps the page's
                        // current AmountFrom.
                        if (amountTo > 0)
                        {
                            var cf = CommissionFactory.GetInstance();
                            amountFrom = cf.Get_Amount_From(amountTo, paymentPage.ProviderItem.Service_Id, DateTime.Now);
                            // Rounds the client's amount to tens. For example, 101 gives 110/10 =
                            // 11, so 110, while 100 gives 109/10 = 10.9, floored to 10, so 100.
                            amountFrom = Math.Floor((amountFrom + 9) / 10) * 10;
                        }
                    }
                    catch 
                    {
                        // If the commission lookup throws, the client pays exactly the credited
                        // amount.
                        amountFrom = amountTo;
                    }
                    // Writes back to the shared PaymentPage, so the confirm handler creates the
                    // payment with these corrected amounts.
                    paymentPage.AmountFrom = amountFrom;
                    paymentPage.AmountTo = amountTo;

                    res = "Сервер подтвердил правильность введенных данных!";
                    string starterRes = res;
                    res = starterRes + Environment.NewLine + "С учетом комиссии, для зачисления на счет " + amountTo.ToString("0.00") +
                                "руб., сумма взымаемая с клиента составит " + amountFrom.ToString("0.00") + " руб.";

                    res += Environment.NewLine + "Указанные ранее суммы  будут скорректированы!";
                }
                else if (Invoice.IsInvoiceProvider(paymentPage.ProviderItem.Service_Id)) {
                    // Invoice replies get their own layout and enable confirm themselves. The
                    // return skips the generic ShowAuthorizationResult call below.
                    ShowInvoiceAuthorizationResult(authtext);
                    return;
                }
                else
                {
                    res = "Сервер подтвердил правильность введенных данных!" + Environment.NewLine + authtext;
                }
            }
            else
            {
                // For these services a non-empty failure text from the server is shown verbatim.
                // Other failures get a generic prompt to check the input.
                if ((TourProviders.IsRapidaOnlineCheck(paymentPage.ProviderItem.Service_Id) || paymentPage.ProviderItem.Service_Id == "6055")
                    && !String.IsNullOrEmpty(authtext))
                {
                    res = authtext;
                }
                else
                {
                    res = "Подтвердите правильность введенных данных." + Environment.NewLine +
                              "Если данные введены правильно, нажмите Вперед.";

                    // This id appends the server text to the generic prompt instead of the
                    // instruction to press Вперед.
                    if (paymentPage.ProviderItem.Service_Id == "6055a")
                    {
                        res = "Подтвердите правильность введенных данных." + Environment.NewLine +
                                  authtext;
                    }
                }
            }

            // success is true only when the web service call returned true, so every failure
            // branch above leaves confirm disabled.
            ShowAuthorizationResult(res, success);
        }
        /// <summary>
        /// Marshals onto the UI thread because it is called from the background thread. Both
        /// outcomes show the confirmation question, and only the button's enabled state differs.
        /// </summary>
        private void ShowAuthorizationResult(string authtext,bool success)
        {
            this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
            {
                if (success)
                {
                    this.confirmButton.IsEnabled =true;
                    this.confirmAnswer.Visibility = Visibility.Visible;
                }
                else
                {
                    this.confirmButton.IsEnabled = false;
                    this.confirmAnswer.Visibility = Visibility.Visible;
                }
                AuthorizationTB.Text = authtext;
            }));
        }

        /// <summary>
        /// Runs entirely on the UI thread. A reply that does not begin with "text=" is treated as
        /// compressed and expanded first.
        /// </summary>
        private void ShowInvoiceAuthorizationResult(string authtext) {
            this.Dispatcher.Invoke(new System.Threading.ThreadStart(delegate
            {
                if (!authtext.StartsWith("text=")) {
                    authtext = InvoiceCompressor.DecompressString(authtext);
                }
                // Слазило окно
                Width = 1100;
                // The builder writes the invoice breakdown into paymentGrid and the amount labels.
                // The confirm handler reuses it for the totals.
                xamlBuilder = new OnlineResultXamlBuilderSollaTroWinClient(paymentGrid, paymentFromClient, paymentToAmount, commissionLabel, authtext, paymentPage.ProviderItem.Service_Id, "Calibri");
                // On a parse error this delegate changes neither the status text nor the confirm
                // button.
                if (xamlBuilder.ParseError == false) {
                    xamlBuilder.PrepareOnlineResult();
                    AuthorizationTB.Text = "Сервер подтвердил правильность введенных данных!";
                    try {
                        // The account is read from the lowercased account string as the "account"
                        // parameter. The optional "text" parameter comes from the server reply.
                        StringParser sp = new StringParser(paymentPage.AccountNumber.ToLower());
                        AuthorizationTB.Text += Environment.NewLine + "Лицевой счет: " + sp.GetParamValue("account");
                        StringParser sp2 = new StringParser(authtext);
                        if (sp2.GetParamValue("text") != null) {
                            AuthorizationTB.Text += Environment.NewLine + sp2.GetParamValue("text");
                        }
                        if (xamlBuilder.AdditionalInfo != null && xamlBuilder.AdditionalInfo.Count > 0) {
                            foreach (KeyValuePair<string, string> kvp in xamlBuilder.AdditionalInfo) {
                                AuthorizationTB.Text += Environment.NewLine + kvp.Key + ": " + kvp.Value;
                            }
                        }
                    }
                    catch {
                    }
                    // Reached even if building the detail text threw, because the catch above
                    // swallows those errors.
                    this.confirmButton.IsEnabled = true;
                    this.confirmAnswer.Visibility = Visibility.Visible;
                }
            }));
        }

        #region Public Properties
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so assigning the same image
        /// does not refresh bindings.
        /// </summary>
        public String ProviderImage
        {
            get { return _providerImage; }
            set
            {
                if (value != _providerImage)
                {
                    _providerImage = value;
                    NotifyPropertyChanged("ProviderImage");
                }
            }
        }
        public String ProviderName
        {
            get { return _providerName; }
            set
            {
                if (value != _providerName)
                {
                    _providerName = value;
                    NotifyPropertyChanged("ProviderName");
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds one 35-pixel row per readable value, with the key in column 0 and the value in
        /// column 1. Row indexes follow the dictionary's enumeration order.
        /// </summary>
        private void ShowPaymentInfo()
        {
            paymentFromClient.Content = paymentPage.AmountFrom;
            paymentToAmount.Content = paymentPage.AmountTo;
            commissionLabel.Content = paymentPage.Commission;

            IDictionary<String, String> dict = paymentPage.GetReadableValues();

            int i = 0;

            // For this service id the account details grid is left empty.
            if (paymentPage.ProviderItem.Service_Id != "6055")
            {
                foreach (KeyValuePair<string, string> kvp in dict)
                {
                    Label keyLabel = new Label() { Content = kvp.Key };
                    accountGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35, GridUnitType.Pixel) });
                    accountGrid.Children.Add(keyLabel);
                    Grid.SetRow(keyLabel, i);

                    Label valueLabel = new Label() { Content = kvp.Value };
                    accountGrid.Children.Add(valueLabel);
                    Grid.SetRow(valueLabel, i);
                    Grid.SetColumn(valueLabel, 1);
                    i++;
                }
            }
        }

        /// <summary>
        /// Builds the payment from PaymentPage, or from the invoice totals for invoice providers.
        /// It then creates it, prints, and starts sending. The host window closes unless creation
        /// fails or the invoice check below returns early.
        /// </summary>
        private void confirmBtn_Click(object sender, RoutedEventArgs e)
        {
            CreatePaymentWorker worker = new CreatePaymentWorker()
                {
                    AccountNumber = paymentPage.AccountNumber,
                    AmountFrom = paymentPage.AmountFrom,
                    AmountTo = paymentPage.AmountTo,
                    ServiceID = paymentPage.ProviderItem.Service_Id,
                    NeedPaymentSplit = needPaymentSplit
                };
            if (Invoice.IsInvoiceProvider(worker.ServiceID)) {
                // A failed parse or a non-positive total blocks confirmation before anything is
                // created.
                if (xamlBuilder.ParseError || xamlBuilder.TotalSum <= 0) {
                    MessageBox.Show("Платеж с такими параметрами сформировать нельзя", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // The invoice account is appended to the typed account, and the amounts are
                // replaced by the invoice total plus commission from CommissionFactory.
                worker.AccountNumber += "xml=" + xamlBuilder.TotalAccount;
                worker.AmountFrom = CommissionFactory.GetInstance().Get_Amount_From(xamlBuilder.TotalSum, worker.ServiceID, DateTime.Now); 
                worker.AmountTo = xamlBuilder.TotalSum;
            }
            IPaymentBase pb = PaymentBaseFactory.GetInstance();
            // Looks up an existing payment with the same service, account and client amount. If
            // one is found, the user must answer Yes to go on. Answering No skips creation but
            // still closes the window.
            PaymentDto existTally = pb.GetTally(worker.ServiceID, worker.AccountNumber, worker.AmountFrom);
            if (existTally == null || MessageBox.Show(String.Format("Платеж с такими же реквизитами уже найден в базе от {0}. Хотите еще?", existTally.ReceiptDateTime.ToShortDateString() + " " + existTally.ReceiptDateTime.ToShortTimeString()), "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                worker.Execute();
                // On failure the message stays on the page and the window stays open for the user.
                if (!worker.ActionResult.IsSucceed)
                {
                    globalError.Text = worker.ActionResult.Message;
                    return;
                }

                // Each split payment is printed in turn through Print, with a pause after each
                // one.
                if (needPaymentSplit)
                {
                    foreach (var p in worker.Payments)
                    {
                        Print(p);
                        // отложено на 2.5 секунды для печати одновременно фискального и обычного чека
                        System.Threading.Thread.Sleep(2500);
                    }
                }
                else
                {
                    // In Online54 mode only a fiscal receipt is attempted, and only when the
                    // Online54 worker reports ready. Otherwise nothing is printed.
                    if (clientSettings.IsFiscalOnline54)
                    {
                        if (FiscalWorker_Online54.Ready)
                        {
                            if (!RegisterPayment(worker.Payment)) {
                                MessageBox.Show("Не удалось распечатать фискальный чек", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                    }
                    else
                    {
                        Print(worker.Payment);
                    }
                }
                // Runs only after a payment was created, to start sending queued payments.
                ServiceSendWorkerSheduler.Start();
            }
            paymentPage.HostWindow.Close();

        }

        /// <summary>
        /// Chooses the receipt path from the settings in order: fiscal server, local fiscal
        /// register, then a plain check. The plain and server-printed checks run on a thread-pool
        /// thread via BeginInvoke.
        /// </summary>
        private void Print(PaymentDto payment)
        {
            if (clientSettings.UseFiscalServer)
            {
                FiscalServerRequestWorker worker = new FiscalServerRequestWorker()
                                                       {
                                                           Payment = payment
                                                       };
                worker.Execute();
                if (!worker.ActionResult.IsSucceed)
                {
                    globalError.Text = worker.ActionResult.Message;
                    MessageBox.Show(
                        "Ошибка получения реквизитов фискального чека" + Environment.NewLine +
                        "Будет распечатан обычный чек", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // If the fiscal server gave no receipt details, a non-fiscal check is printed
                    // instead so the client still gets a receipt.
                    new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
                }
                else
                {
                    new Action<PaymentDto, FiscalContext, Fiscalization>(PrintCheckFromServer).BeginInvoke(payment, worker.FiscalPayment, GlobalApp.Fiscalization, null, null);
                }
            }
            else if (clientSettings.IsFiscal)
            {
                // Fiscalizes only when a register object exists and reports itself fiscal.
                // Otherwise the payment passes with no receipt and no message.
                bool ready = GlobalApp.FR != null ? GlobalApp.FR.IsFiscal : false;
                // RegisterPayment_Old puts a worker failure message into globalError, and that
                // text becomes the message box body here.
                if (ready && !RegisterPayment_Old(payment))
                {
                    MessageBox.Show(globalError.Text, "Ошибка фискализации!", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            else
            {
                new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
            }
        }
        
        /// <summary>
        /// Создает и выполняет физкальный воркер без очереди печати
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        private bool RegisterPayment_Old(PaymentDto payment)
        {
            try
            {
                FiscalWorker worker = new FiscalWorker();
                worker.Payment = payment;
                worker.Execute();
                // Returns false and records the message for a worker failure. Exceptions are
                // logged and also return false.
                if (!worker.ActionResult.IsSucceed)
                {
                    globalError.Text = worker.ActionResult.Message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при регистрации продажи в ККМ");
                Logs.AddToExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same pattern as RegisterPayment_Old but with the Online54 worker. Its failure message
        /// goes to the GlobalError field.
        /// </summary>
        protected bool RegisterPayment(PaymentDto payment)
        {
            try
            {
                FiscalWorker_Online54 worker = new FiscalWorker_Online54();
                worker.Payment = payment;
                worker.Execute();

                if (!worker.ActionResult.IsSucceed)
                {
                    GlobalError = worker.ActionResult.Message;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при регистрации продажи в ККТ");
                Logs.AddToExceptionLog(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Создает и выполняет обычный воркер без очереди печати
        /// </summary>
        /// <param name="payment"></param>
        protected void PrintCheck(PaymentDto payment, bool preview = false)
        {
            try
            {
                // Reads fresh settings. Nothing is printed unless a Windows printer, a thermal
                // printer or fiscal mode is enabled.
                ClientSettings clientSettings = new ClientSettings();
                if (clientSettings.IsEnableWinPrinter || clientSettings.IsEnableThermoPrinter || clientSettings.IsFiscal)
                {
                    PrinterWorker worker = preview ? new PreviewWorker() : new PrinterWorker();
                    worker.Payment = payment;
                    worker.Execute();

                    if (!worker.ActionResult.IsSucceed)
                    {
                        // This method runs off the UI thread through BeginInvoke, so the error
                        // text is set through the Dispatcher.
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                        {
                            globalError.Text = worker.ActionResult.Message;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при печати чека");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Создает и выполняет физкальный воркер c печатью фискального чека через ПЦ без очереди печати
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="fiscalPayment"></param>
        protected void PrintCheckFromServer(PaymentDto payment, FiscalContext fiscalPayment, Fiscalization fiscalization)
        {
            try
            {
                FiscalServerPrintWorker fspw = new FiscalServerPrintWorker()
                                                   {
                                                       Payment = payment,
                                                       FiscalPayment = fiscalPayment,
                                                       Fiscalization = fiscalization
                                                   };
                fspw.Execute();

                // Failures are reported on the UI thread through the Dispatcher, since this method
                // runs as a background BeginInvoke call.
                if (!fspw.ActionResult.IsSucceed)
                {
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate()
                    {
                        globalError.Text = fspw.ActionResult.Message;
                        Logs.AddToProgrammerLog("Печать чека с фискального сервера неуспешна");
                    }));
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при печати чека c фискального сервера");
                Logs.AddToExceptionLog(ex);
            }
        }

        private bool KitOnlineValidate(out string err)
        {
            CashregisterStateEnum cashregisterState = CashregisterStateEnum.Idle;
            err = string.Empty;

            if (clientSettings.IsFiscalOnline54)
            {
                FiscalWorker_Online54 worker = new FiscalWorker_Online54();
                try { cashregisterState = worker.Validate(); }
                catch (CashregisterException ex)
                {
                    cashregisterState = ex.State;
                    err = ex.Message;
                }
                catch { err = "Unknown"; }
                if (cashregisterState != CashregisterStateEnum.Success) return false;
            }

            return true;
        }
        #region Interface Implementations

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Copies nothing and checks for subscribers before raising, so the event is raised
            /// only when a handler is attached.
            /// </summary>
            private void NotifyPropertyChanged(String info)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
            }

        #endregion

        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the previous page in the navigation journal without creating a payment.
            NavigationService.GoBack();
        }
    }
}

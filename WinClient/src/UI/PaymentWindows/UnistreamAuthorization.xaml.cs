/*
 * Shows the result of an online check of the entered account data and lets the user go forward to
 * payment or back. The constructor copies provider data into bindable properties. It then starts a
 * separate thread running SetResultAuthorization and fills a grid with the payment page's readable
 * values. The check queries the web service. For service 6055 it also parses price, fee and amount
 * fields, applies the commission and stores the amounts on the payment page. It hands its text and
 * the confirm button's enabled state to the UI thread through the Dispatcher. The forward handler
 * picks a resident or foreign payment page from a flag in the account string. The printing helpers
 * choose between the fiscal server, local fiscal registration and ordinary check printing
 * according to client settings.
 */
namespace WinClient.UI.PaymentWindows
{
    using ClientServer;
    using Comissions;
    using Core;
    using Core.Workers;
    using DataLayer;
    using devices;
    using WinClient.Helpers;
    using ClientSettings = WinClient.Helpers.ClientSettings;
    using pelranix;
    using pelranix.Fiscal;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using WebServices;

    public partial class UnistreamAuthorization : Page, INotifyPropertyChanged
    {

        /// <summary>
        /// Shared with the previous page: supplies the provider item, account string and readable
        /// values, and receives AmountFrom and AmountTo computed by the check.
        /// </summary>
        private PaymentPage _paymentPage;
        private bool needPaymentSplit;
        /// <summary>
        /// Read by Print to choose the printing path; PrintCheck builds its own separate instance
        /// instead of using this one.
        /// </summary>
        private ClientSettings clientSettings;
        /// <summary>
        /// Провайдер с реквизитами
        /// </summary>
        private ProviderItem provider;

       /// <summary>
       /// The check thread is started only after InitializeComponent, so confirmButton and
       /// AuthorizationTB already exist when its result is dispatched back to them.
       /// </summary>
       public UnistreamAuthorization(PaymentPage pmPage, bool needPaymentSplit, ProviderItem provider)
        {
           _paymentPage = pmPage;
           this.provider = provider;
           this.needPaymentSplit = needPaymentSplit;
           clientSettings = new ClientSettings();
 
           Title = "Оплата услуг - " + _paymentPage.ProviderItem.Label;
           ProviderImage = _paymentPage.ProviderItem.Image;
           ProviderName = _paymentPage.ProviderItem.Label;
           
           InitializeComponent();
           
           // The web call runs off the UI thread so the page can render while waiting; its only
           // way back to the controls is ShowAuthorizationResult.
           var getAuthorizationResultThread = new Thread(SetResultAuthorization);
           getAuthorizationResultThread.Start();

           ShowPaymentInfo();            
        }

       

        /// <summary>
        /// Опрашивает сервис для того, чтобы выяснить данные о платеже: авторизация, сумма платежа
        /// </summary>
        public void SetResultAuthorization()
        {
            /*
             * проверка номера. Результат возвращается как текст!
             */
            string message = string.Empty;
            // Starts false, so each early return below leaves the confirm button disabled.
            bool confirm = false;

            if (!ConnectionWrapper.GetIsNetworkAvailable())
            {
                ShowAuthorizationResult("Нет связи с интернетом", false);
                return;
            }

            //результат авторизации
            try
            {
                WebServiceWrapper service = new WebServiceWrapper();
                // OnlineCheckNumber returns whether the number was accepted and places the
                // server's text in message. Any exception from creating or calling the wrapper is
                // shown to the user as a temporary unavailability.
                confirm = service.OnlineCheckNumber(_paymentPage.ProviderItem.Service_Id, _paymentPage.AccountNumber, out message);
            }
            catch (Exception)
            {
                ShowAuthorizationResult("Клиринговый центр временно недоступен. Повторите позднее.", false);
                return;
            }

            string resultText = string.Empty;
            if (confirm)
            {
                if (_paymentPage.ProviderItem.Service_Id == "6055")
                {
                    // Two sources are parsed: the account string supplies Amount, WithdrawCurrency
                    // and Message, and the server response supplies Price and Fee.
                    StringParser accountParser = new StringParser(_paymentPage.AccountNumber);
                    StringParser serviceResponseParser = new StringParser(message);

                    //сумма, которую необходимо отправить на счет
                    string priceToStr = serviceResponseParser.GetParamValue("Price");
                    decimal price = 0;
                    if (!String.IsNullOrEmpty(priceToStr))
                    {
                        // Both decimal separators are tried, first with commas turned into dots,
                        // then dots into commas, so "1500,50" and "1500.50" can both parse
                        // whatever the current culture. If both attempts fail, TryParse leaves the
                        // value at 0.
                        if (!Decimal.TryParse(priceToStr.Replace(",", "."), out price))
                            Decimal.TryParse(priceToStr.Replace(".", ","), out price);
                    }

                    //комиссия банка
                    string feeToStr = serviceResponseParser.GetParamValue("Fee");
                    decimal fee = 0;
                    if (!String.IsNullOrEmpty(feeToStr))
                    {
                        if (!Decimal.TryParse(feeToStr.Replace(",", "."), out fee))
                            Decimal.TryParse(feeToStr.Replace(".", ","), out fee);
                    }

                    //сумма к зачислению на счет получателя
                    string amounttostr = accountParser.GetParamValue("Amount");
                    decimal amount = 0;
                    if (!String.IsNullOrEmpty(amounttostr))
                    {
                        if (!Decimal.TryParse(amounttostr.Replace(",", "."), out amount))
                            Decimal.TryParse(amounttostr.Replace(".", ","), out amount);
                    }

                    string currency = accountParser.GetParamValue("WithdrawCurrency");

                    //расчитанная сумма для списания
                    decimal amountFrom = price;
                    try
                    {
                        Commission commission = CommissionFactory.GetInstance();
                        // The commission may raise the amount charged, for example price 1000
                        // becoming a larger amountFrom. If the factory or the calculation throws,
                        // amountFrom falls back to price with no commission.
                        amountFrom = commission.Get_Amount_From(price, _paymentPage.ProviderItem.Service_Id, DateTime.Now);
                    }
                    catch
                    {
                        amountFrom = price;
                    }
                    _paymentPage.AmountFrom = amountFrom;
                    // The amount credited is the price minus the bank fee, for example price 1000
                    // and fee 15 give AmountTo 985.
                    _paymentPage.AmountTo = price - fee;

                    //ограничения по платежам
                    if (_paymentPage.AmountFrom > (decimal)_paymentPage.ProviderItem.MaxPaymentSumm ||
                        _paymentPage.AmountTo > (decimal)_paymentPage.ProviderItem.MaxPaymentSumm)
                    {
                        // Either amount above the provider's MaxPaymentSumm rejects the payment.
                        // For example, with a maximum of 15000, an amountFrom of 15200 fails even
                        // when AmountTo is 14985. Setting confirm to false keeps the confirm
                        // button disabled.
                        resultText = "Оплата невозможна";
                        resultText = "Вносимая сумма слишком велика";
                        confirm = false;
                    }
                    else
                    {
                        // The success text joins the server confirmation, the account's Message
                        // field, the amount in the withdrawal currency, the price to send in
                        // roubles and the total charged with commission.
                        resultText = "Сервер подтвердил правильность введенных данных!";
                        resultText = resultText + Environment.NewLine + accountParser.GetParamValue("Message");
                        resultText = resultText + Environment.NewLine + "Для зачисления на счет " + amount.ToString() + " " +
                                     currency;
                        resultText = resultText + Environment.NewLine + "необходимо отправить на счет " + price.ToString() +
                                     " руб.";
                        resultText = resultText + Environment.NewLine + "С учетом комиссии сумма взымаемая с клиента составит " +
                                     amountFrom.ToString() + " руб.";
                    }
                }
                /*
                 * обычная проверка
                 */
                else
                {
                    // For every other accepted service, the server's text is shown unchanged.
                    resultText = message;
                }
            }
            else if ((TourProviders.IsRapidaOnlineCheck(_paymentPage.ProviderItem.Service_Id) || _paymentPage.ProviderItem.Service_Id == "6055")
                     && !String.IsNullOrEmpty(message))
            {
                // On a failed check, Rapida online-check providers and service 6055 show the
                // server's non-empty message as the reason; confirm stays false.
                resultText = message;
            }
            else
            {
                // Otherwise a generic prompt is shown; confirm is still false here.
                resultText = "Подтвердите правильность введенных данных." + Environment.NewLine +
                             "Если данные введены правильно, нажмите Вперед.";
                // For service id "6055a" the second line of the prompt is replaced by the server's
                // message.
                if (_paymentPage.ProviderItem.Service_Id == "6055a")
                {
                    resultText = "Подтвердите правильность введенных данных." + Environment.NewLine + message;
                }
            }

            ShowAuthorizationResult(resultText, confirm);
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the calling worker thread until the UI thread has applied the
        /// text and button state, because WPF controls may only be changed on the thread that owns
        /// them.
        /// </summary>
        private void ShowAuthorizationResult(string authtext, bool success)
        {
            /*
             * Отображение результата проверки данных
             */
            Dispatcher.Invoke((ThreadStart)delegate
                {
                    confirmButton.IsEnabled = success;
                    AuthorizationTB.Text = authtext;
                });
        }



        #region Свойства

        private string _providerImage;

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually differs, so bindings are
        /// not refreshed for repeated identical assignments.
        /// </summary>
        public string ProviderImage
        {
            get
            {
                return _providerImage;
            }

            set
            {
                if (value != _providerImage)
                {
                    _providerImage = value;
                    NotifyPropertyChanged("ProviderImage");
                }
            }
        }


        private string _providerName;

        /// <summary>
        /// Same change-only notification as ProviderImage, here for the label shown in the page
        /// title area.
        /// </summary>
        public string ProviderName
        {
            get
            {
                return _providerName;
            }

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
        /// For every service except 6055, adds one 35-pixel row per readable key/value pair, with
        /// the key in the default column 0 and the value in column 1. Labels are placed from row 0
        /// upward. For 6055 the grid is left empty, since the check text carries that service's
        /// details.
        /// </summary>
        private void ShowPaymentInfo()
        {
            IDictionary<string, string> values = _paymentPage.GetReadableValues();

            if (_paymentPage.ProviderItem.Service_Id != "6055")
            {
                int rowNumber = 0;

                foreach (var item in values)
                {
                    Label tmpLabel = new Label
                    {
                        Content = item.Key
                    };
                    Label tmpLabel1 = new Label
                    {
                        Content = item.Value
                    };

                    accountGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35, GridUnitType.Pixel) });
                    accountGrid.Children.Add(tmpLabel);
                    accountGrid.Children.Add(tmpLabel1);

                    Grid.SetRow(tmpLabel, rowNumber);
                    Grid.SetRow(tmpLabel1, rowNumber);
                    Grid.SetColumn(tmpLabel1, 1);
                    rowNumber++;
                }
            }
        }


        /// <summary>
        /// вперед
        /// </summary>
        private void confirmBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only an RfResident value of exactly "1" leads to the resident payment page. Any
            // other value, including a missing parameter, leads to the foreign payment page. Both
            // pages receive the same provider, payment page, host window and PageType.Pay.
            StringParser sp = new StringParser(_paymentPage.AccountNumber);
            if (sp.GetParamValue("RfResident") == "1")
            {
                NavigationService.Navigate(new UnistreamPayment(provider, _paymentPage, _paymentPage.HostWindow, PageType.Pay, null));
            }
            else
            {
                NavigationService.Navigate(new UnistreamForeignPayment(provider, _paymentPage, _paymentPage.HostWindow, PageType.Pay, null));
            }
        }


        /// <summary>
        /// With the fiscal server enabled, requisites are requested first. A failure shows a
        /// warning and falls back to an ordinary check, and a success prints the server's fiscal
        /// check. The print calls run through BeginInvoke on pool threads, which is why the print
        /// methods reach the UI through the Dispatcher.
        /// </summary>
        private void Print(PaymentDto payment)
        {
            if (clientSettings.UseFiscalServer)
            {
                FiscalServerRequestWorker worker = new FiscalServerRequestWorker { Payment = payment };
                worker.Execute();

                if (!worker.ActionResult.IsSucceed)
                {
                    globalError.Text = worker.ActionResult.Message;
                    MessageBox.Show("Ошибка получения реквизитов фискального чека\r\nБудет распечатан обычный чек", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);

                    new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
                }
                else
                {
                    new Action<PaymentDto, FiscalContext, Fiscalization>(PrintCheckFromServer).BeginInvoke(payment, worker.FiscalPayment, GlobalApp.Fiscalization, null, null);
                }
            }
            else if (clientSettings.IsFiscal)
            {
                // Registration is attempted only when a fiscal register object exists and reports
                // itself fiscal; this branch does not start any check printing itself.
                bool isFiscal = GlobalApp.FR != null && GlobalApp.FR.IsFiscal;
                if (isFiscal && !RegisterPayment(payment))
                {
                    MessageBox.Show(globalError.Text, "Ошибка фискализации!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
            }
            else
            {
                new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
            }
        }

        /// <summary>
        /// Returns false in two ways: a worker failure writes its message to globalError, while a
        /// thrown exception is only logged and leaves globalError unchanged.
        /// </summary>
        private bool RegisterPayment(PaymentDto payment)
        {
            try
            {
                var worker = new FiscalWorker { Payment = payment };
                worker.Execute();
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
        /// Printing happens only when a Windows printer, a thermal printer or fiscal mode is
        /// enabled. The preview flag swaps in PreviewWorker. Exceptions are logged rather than
        /// rethrown because the asynchronous caller never observes the result.
        /// </summary>
        protected void PrintCheck(PaymentDto payment, bool preview = false)
        {
            try
            {
                ClientSettings clientSettings = new ClientSettings();
                if (clientSettings.IsEnableWinPrinter || clientSettings.IsEnableThermoPrinter || clientSettings.IsFiscal)
                {
                    PrinterWorker worker = preview ? new PreviewWorker() : new PrinterWorker();
                    worker.Payment = payment;
                    worker.Execute();
                    if (!worker.ActionResult.IsSucceed)
                    {
                        // This method runs on a pool thread, so the error text must be marshalled
                        // to the UI thread before touching globalError.
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => 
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
        /// The worker receives the fiscal context returned by the fiscal server request and the
        /// application-wide fiscalization object. Failures are shown and logged through the
        /// Dispatcher, and exceptions are logged only.
        /// </summary>
        protected void PrintCheckFromServer(PaymentDto payment, FiscalContext fiscalPayment, Fiscalization fiscalization)
        {
            try
            {
                FiscalServerPrintWorker worker = new FiscalServerPrintWorker { Payment = payment, FiscalPayment = fiscalPayment, Fiscalization = fiscalization };
                worker.Execute();

                if (!worker.ActionResult.IsSucceed)
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        globalError.Text = worker.ActionResult.Message;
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

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// The handler is checked for null first, because invoking an event with no subscribers
        /// would throw.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            /*
             * оповещение об изменении свойства объекта
             */
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        /// <summary>
        /// обработчик кнопки назад
        /// </summary>
        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the previous journal entry. A check thread that is still running will
            // later update this page's controls through the Dispatcher.
            NavigationService.GoBack();
        }
    }
}

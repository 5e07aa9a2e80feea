/*
 * Confirms a payment entered on a PaymentPage by showing its amounts, commission and readable
 * account values, then saving it through worker objects whose ActionResult decides whether to go
 * on. An edit updates the existing payment; a new payment is first checked against a stored
 * payment with the same details, and the user may decline. After a new payment is saved, client
 * settings choose the receipt path: Online54 fiscal registration, a fiscal server request that
 * falls back to a plain check, local fiscal registration, or plain printing on a background
 * delegate. Background results come back through the Dispatcher into globalError, which holds
 * every error message on the page. ServiceSendWorkerSheduler is started after each successful
 * save, except when an edited payment stays queued.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WinClient.Helpers;
using ClientSettings = WinClient.Helpers.ClientSettings;
using WinClient.DataLayer;
using WinClient.Core;
using WinClient.Core.Workers;
using WinClient.Core.Schedulers;
using System.Collections;
using System.Threading;
using pelranix;
using pelranix.Fiscal;
using System.Windows.Threading;
using ClientServer;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Логика взаимодействия для ConfirmPage.xaml
    /// </summary>
    public partial class ConfirmPage : Page, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of everything shown and saved here; its HostWindow is closed once the confirm
        /// click finishes.
        /// </summary>
        private PaymentPage paymentPage;
        /// <summary>
        /// Chooses the prompt text, is passed to both workers, and for edits decides whether
        /// sending starts now.
        /// </summary>
        private bool inQueue;
        /// <summary>
        /// Read once in the constructor and used by confirmBtn_Click and Print; PrintCheck reads
        /// its own copy.
        /// </summary>
        private ClientSettings clientSettings;

        public ConfirmPage(PaymentPage paymentPage, bool inQueue)
        {
            this.paymentPage = paymentPage;
            this.inQueue = inQueue;
            clientSettings = new ClientSettings();
            
            // ProviderItem must be a pelranix.MenuItem, otherwise this cast throws. The properties
            // are set before InitializeComponent so the bindings pick up their values when the
            // page is built.
            this.Title = "Оплата услуг - " + ((pelranix.MenuItem)paymentPage.ProviderItem).Label;
            ProviderImage = ((pelranix.MenuItem)paymentPage.ProviderItem).Image;
            ProviderName = ((pelranix.MenuItem)paymentPage.ProviderItem).Label;

            InitializeComponent();
            // The prompt has three variants: save an edit, add to the queue, or pay now.
            if (inQueue)
            {
                if (paymentPage.EditedPayment != null)
                    confirmAnswer.Content = "Подтвердить сохранение?";
                else
                    confirmAnswer.Content = "Подтвердить добавление платежа в очередь?";
            }
            else
                confirmAnswer.Content = "Подтвердить платеж?";

            // Must follow InitializeComponent, because it fills the named labels and accountGrid.
            ShowPaymentInfo();
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so the bound image
        /// refreshes once per new value.
        /// </summary>
        public string ProviderImage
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
        private string _providerImage = null;

        /// <summary>
        /// Same change-only notification as ProviderImage, for the bound provider label.
        /// </summary>
        public string ProviderName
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
        private string _providerName = null;

        /// <summary>
        /// Amounts and commission are shown as given; the readable values become one grid row each.
        /// </summary>
        private void ShowPaymentInfo()
        {
            paymentFromClient.Content = paymentPage.AmountFrom;
            paymentToAmount.Content = paymentPage.AmountTo;
            commissionLabel.Content = paymentPage.Commission;
           
            IDictionary<string, string> readableValues = paymentPage.GetReadableValues();
            int RowNumber = 0;
            // For service id "6055" no readable values are listed, so only the amounts and
            // commission appear.
            if (paymentPage.ProviderItem.Service_Id != "6055")
            {                
                // Rows are numbered from 0, whatever rows the markup already defines. The key
                // stays in column 0 and the value goes to column 1; with two entries the grid
                // gains two 35 px rows, at indexes 0 and 1.
                foreach (var item in readableValues)
                {
                    Label keyLabel = new Label { Content = item.Key };
                    Label valueLabel = new Label { Content = item.Value };

                    accountGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35, GridUnitType.Pixel) });
                    accountGrid.Children.Add(keyLabel);
                    accountGrid.Children.Add(valueLabel);

                    Grid.SetRow(keyLabel, RowNumber);
                    Grid.SetRow(valueLabel, RowNumber);
                    Grid.SetColumn(valueLabel, 1);

                    RowNumber += 1;
                }
            }
        }

        /// <summary>
        /// If a worker fails, the method returns early with its message in globalError, leaving the
        /// window open so the user can retry or go back.
        /// </summary>
        private void confirmBtn_Click(object sender, RoutedEventArgs e)
        {
            if (paymentPage.EditedPayment != null)
            {
                // An edit with inQueue set is only saved; with inQueue clear the sender is started
                // to submit it.
                EditPaymentWorker editPaymentWorker = new EditPaymentWorker(inQueue)
                {
                    Payment = paymentPage.EditedPayment,
                    AccountNumber = paymentPage.AccountNumber,
                    AmountFrom = paymentPage.AmountFrom,
                    AmountTo = paymentPage.AmountTo,
                    ServiceID = paymentPage.ProviderItem.Service_Id
                };

                editPaymentWorker.Execute();

                if (!editPaymentWorker.ActionResult.IsSucceed)
                {
                    globalError.Text = editPaymentWorker.ActionResult.Message;
                    return;
                }

                if (!inQueue)
                    ServiceSendWorkerSheduler.Start();
            }
            else
            {
                CreatePaymentWorker createPaymentWorker = new CreatePaymentWorker
                {
                    AccountNumber = paymentPage.AccountNumber,
                    AmountFrom = paymentPage.AmountFrom,
                    AmountTo = paymentPage.AmountTo,
                    ServiceID = paymentPage.ProviderItem.Service_Id,
                    InQueue = inQueue,
                    NeedPaymentSplit = paymentPage.ProviderItem.NeedPaymentSplit
                };

                // A match is looked up by service id, account number and AmountFrom. With no
                // match, creation goes ahead silently. If the user answers No, nothing is created,
                // but the window still closes below.
                IPaymentBase paymentBase = PaymentBaseFactory.GetInstance();
			    PaymentDto duplicate = paymentBase.GetTally(createPaymentWorker.ServiceID, createPaymentWorker.AccountNumber, createPaymentWorker.AmountFrom);
               
                if (duplicate == null || MessageBox.Show(string.Format("Платеж с такими же реквизитами уже найден в базе от {0}. Хотите еще?",
                                                                  duplicate.ReceiptDateTime.ToShortDateString() + " " +
                                                                  duplicate.ReceiptDateTime.ToShortTimeString()),
                                                    "Предупреждение",
                                                    MessageBoxButton.YesNo,
                                                    MessageBoxImage.Question)
                                    == MessageBoxResult.Yes)
                {
                    createPaymentWorker.Execute();

                    if (!createPaymentWorker.ActionResult.IsSucceed)
                    {
                        globalError.Text = createPaymentWorker.ActionResult.Message;
                        return;
                    }

                    // Split payments go through Print one after another with a 2.5 s pause each,
                    // so three payments wait 7.5 s before sending starts.
                    if (paymentPage.ProviderItem.NeedPaymentSplit)
                    {
                        foreach (var payment in createPaymentWorker.Payments)
                        {
                            Print(payment);
                            // надо раздать квитанций на 2,5 секунды. 
                            Thread.Sleep(2500);
                        }
                    }
                    else
                    {                        
                        // In Online54 mode the payment is registered only when the worker reports
                        // Ready; otherwise no receipt is produced at all.
                        if (clientSettings.IsFiscalOnline54)
                        {
                            if (FiscalWorker_Online54.Ready)
                            {
                                if (!RegisterPayment(createPaymentWorker.Payment))
                                    MessageBox.Show(globalError.Text, "Ошибка фискализации!", MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                        }
                        else
                            Print(createPaymentWorker.Payment);  
                    }  
                    // Sending starts after any successful creation, whatever happened with
                    // printing or fiscalization.
                    ServiceSendWorkerSheduler.Start();
                }
            }
            // When the page has no host window, it stays where it is.
            if (paymentPage.HostWindow != null)
                paymentPage.HostWindow.Close();
        }
        
        /// <summary>
        /// The fiscal server takes priority over local fiscal mode, which takes priority over a
        /// plain check. When IsFiscal is set but GlobalApp.FR is null or not fiscal, no check is
        /// produced here.
        /// </summary>
        void Print(PaymentDto payment)
        {
            if (clientSettings.UseFiscalServer)
            {
                FiscalServerRequestWorker fiscalServerRequestWorker = new FiscalServerRequestWorker { Payment = payment };
                fiscalServerRequestWorker.Execute();
                if(!fiscalServerRequestWorker.ActionResult.IsSucceed)
                {
                    globalError.Text = fiscalServerRequestWorker.ActionResult.Message;
                    MessageBox.Show("Ошибка получения реквизитов фискального чека\r\nБудет распечатан обычный чек", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // BeginInvoke runs PrintCheck on a thread-pool thread with preview off, so the
                    // click handler does not wait for the printer.
                    new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
                }
                else
                {                    
                    // The fiscal data returned by the server is handed to the background print
                    // together with the global Fiscalization object.
                    new Action<PaymentDto, FiscalContext, Fiscalization>(PrintCheckFromServer).BeginInvoke(payment, fiscalServerRequestWorker.FiscalPayment, GlobalApp.Fiscalization, null, null);
                }

            }
            else if (clientSettings.IsFiscal == true)
            {
                // A missing FR object counts as not fiscal.
                bool fr = GlobalApp.FR != null ? GlobalApp.FR.IsFiscal : false;
                if (fr == true)
                {                
                    if (!RegisterPayment_Old(payment))
                    {
                        // Фискализацию не удалось сделать.  дальнейшие действия неясны... но платить мы всеравно не можем
                        MessageBox.Show(globalError.Text, "Ошибка фискализации!", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }                                         
            }
            else
                new Action<PaymentDto, bool>(PrintCheck).BeginInvoke(payment, false, null, null);
        }

        /// <summary>
        /// Runs FiscalWorker on the calling thread. A failed result puts its message in
        /// globalError; an exception is only logged, so globalError keeps its earlier text, which
        /// the caller then shows.
        /// </summary>
        private bool RegisterPayment_Old(PaymentDto payment)
        {
            try
            {
                FiscalWorker fiscalWorker = new FiscalWorker();
                fiscalWorker.Payment = payment;
                fiscalWorker.Execute();
                if (!fiscalWorker.ActionResult.IsSucceed)
                {
                    globalError.Text = fiscalWorker.ActionResult.Message;
                    return false;
                }
            }
            catch(Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при регистрации продажи в ККМ");
			    Logs.AddToExceptionLog(ex);
                return false;
            }
		
            return true;
        }

        /// <summary>
        /// Same pattern as RegisterPayment_Old, but with the Online54 worker and its own log text.
        /// </summary>
        protected bool RegisterPayment(PaymentDto payment)
        {
            try
            {
                FiscalWorker_Online54 fiscalWorker  = new FiscalWorker_Online54();
                fiscalWorker.Payment      = payment;
                fiscalWorker.Execute();
                if (!fiscalWorker.ActionResult.IsSucceed)
                {
                    globalError.Text = fiscalWorker.ActionResult.Message;
                    return false;
                }                

            }
            catch (Exception e)
            {
                Logs.AddToProgrammerLog("Ошибка при регистрации продажи в ККТ Online");
                Logs.AddToExceptionLog(e);
                return false;    
            }

            return true;
        }

        /// <summary>
        /// Called on a background thread, so it reads fresh settings and touches globalError only
        /// through Dispatcher.Invoke. Printing happens only when at least one of the Windows,
        /// thermal or fiscal flags is set; preview swaps in PreviewWorker. Exceptions are logged
        /// and swallowed, since no caller observes this thread.
        /// </summary>
        protected void PrintCheck(PaymentDto payment, bool preview = false)
        {
            try
            {
                ClientSettings clientSettings = new ClientSettings();

                if (clientSettings.IsEnableWinPrinter || clientSettings.IsEnableThermoPrinter || clientSettings.IsFiscal)
                {
                    PrinterWorker printerWorker = (preview) ? new PreviewWorker() : new PrinterWorker();
                    printerWorker.Payment = payment;
                    printerWorker.Execute();

                    if (!printerWorker.ActionResult.IsSucceed)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
                        {
                            globalError.Text = printerWorker.ActionResult.Message;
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
        /// Also runs on a background thread. The failure message and log entry are both written
        /// inside the Dispatcher call; exceptions are logged only.
        /// </summary>
        protected void PrintCheckFromServer(PaymentDto payment, FiscalContext fiscalPayment, Fiscalization fiscalization)
        {
            try
            {
                FiscalServerPrintWorker fspw = new FiscalServerPrintWorker { Payment = payment, FiscalPayment = fiscalPayment, Fiscalization = fiscalization };
                fspw.Execute();

                if (!fspw.ActionResult.IsSucceed)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate()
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
        #region Interfaces

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no one has subscribed to PropertyChanged.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        /// <summary>
        /// Returns to the previous page without saving anything.
        /// </summary>
        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }
    }
}

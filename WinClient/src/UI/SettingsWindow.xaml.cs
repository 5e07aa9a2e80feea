/*
 * Shows the client's settings dialog and copies its choices into a ClientSettings instance. The
 * constructor creates that instance, fills the 54-FZ cash register combos through InitCombos, and
 * then sets each radio button, checkbox and numeric field from the stored values. The Checked
 * handlers switch which printer controls are visible and refill the printer and COM port lists as
 * the user picks a device mode. Save_Click checks the device fields and then writes every control
 * back into clientSettings before closing. btnFiscal_Click queries the shared fiscal printer, and
 * checkConnectionFZ54_Click opens its own connection to a 54-FZ register on the chosen port.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Cashregisters;
using devices;
using pelranix;
using WinClient.Core;
using WinClient.Helpers;
using ClientSettings = WinClient.Helpers.ClientSettings;

#endregion

namespace WinClient.UI
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow
    {
        #region Fields

        /// <summary>
        /// Baud rates offered for the fiscal printer. They are handed to cbBaudRate as its
        /// DataContext, and Save_Click casts the selected item straight back to int.
        /// </summary>
        private readonly int[] rates = {1200, 2400, 4800, 9600, 14400, 19200, 38400, 57600, 115200};

        /// <summary>
        /// Секции
        /// </summary>
        private readonly int[] sections = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10};

        /// <summary>
        /// Settings object that is both read when the window opens and written by Save_Click. It is
        /// created in the constructor before InitCombos, which reads from it.
        /// </summary>
        private ClientSettings clientSettings;

        /// <summary>
        /// Системы налогообложения
        /// </summary>
        private Dictionary<int, string> fz54_Tax;

        /// <summary>
        /// Признаки агента
        /// </summary>
        private Dictionary<int, string> fz54_Agent;

        /// <summary>
        /// Ставки НДС
        /// </summary>
        private Dictionary<int, string> fz54_Nds;

        #endregion




        #region Constructors

        /// <summary>
        /// Loads every control from clientSettings. The device radio buttons are chosen in a fixed
        /// order of precedence: Windows printer, then thermal printer, then fiscal register, and
        /// otherwise "not used". If more than one flag is stored as true, only the first one in
        /// that order is shown.
        /// </summary>
        public SettingsWindow()
        {
            InitializeComponent();

            // Must come before InitCombos, because InitCombos reads the saved 54-FZ values from
            // this object.
            clientSettings = new ClientSettings();

            InitCombos();

            //устройство
            if (clientSettings.IsEnableWinPrinter)
                useWin.IsChecked = true;
            else if (clientSettings.IsEnableThermoPrinter)
                useThermo.IsChecked = true;
            else if (clientSettings.IsFiscal)
                useFiscal.IsChecked = true;
            else
                notUse.IsChecked = true;

            isShowLoginWindow.IsChecked = clientSettings.LoginWindowShow;

            #region ДЕЙСТВИЕ В ОКНЕ СУММЫ ПЛАТЕЖА КНОПКОЙ "ВВОД" И ЗАДЕРЖКА ПЕРИОДИЧЕСКОЙ ОТПРАВКИ ПЛАТЕЖЕЙ

            // Dictionary entries bind as key/value pairs. The combo shows Value (the Russian
            // label), and SelectedValue carries the EnterMode key.
            enterMode.ItemsSource = new Dictionary<EnterMode, string>
                                        {
                                            {EnterMode.NoAction, "Не производить никаких действиий"},
                                            {EnterMode.SendPayment, "Отправить платеж"},
                                            {EnterMode.AddToQueue, "Добавить платеж в очередь"}
                                        };
            enterMode.DisplayMemberPath = "Value";
            enterMode.SelectedValuePath = "Key";
            // If the stored byte does not match any of the three keys, no item is selected and
            // SelectedValue stays null. The next check then falls back to NoAction.
            enterMode.SelectedValue = (EnterMode) clientSettings.EnterMode;
            if (enterMode.SelectedValue == null)
                enterMode.SelectedValue = EnterMode.NoAction;

            //текст задержки режима последовательной оправки платежей из очереди
            queueSendingTimeout.Value = clientSettings.QueueSendingTimeout;

            // Any stored mode other than Immediately, including an unknown byte, selects the
            // "later" (sequential) radio button.
            var sendingMode = (QueueSendingMode) clientSettings.QueueSendingMode;
            if (sendingMode == QueueSendingMode.Immediately)
                immediatelySend.IsChecked = true;
            else
                laterSend.IsChecked = true;

            #endregion

            #region ОТПРАВКА ПЛАТЕЖЕЙ В ЗАВИСИМОСТИ ОТ ОСТАТКА

            // Falls through to ReportInsufficientBalance for any value other than the first two
            // modes, so an unrecognised stored byte shows as the report option.
            var condSendingMode = (PaymentSendMode) clientSettings.PaymentSendMode;
            if (condSendingMode == PaymentSendMode.EnableAnyBalance)
                enableAnyBalance.IsChecked = true;
            else if (condSendingMode == PaymentSendMode.DisableInsufficienBalance)
                disableInsufficienBalance.IsChecked = true;
            else
                reportInsufficienBalance.IsChecked = true;

            #endregion

            #region ПЛАТЕЖИ НА ПОДТВЕРЖДЕНИЕ

            isShowPaymetWindowOnStart.IsChecked = clientSettings.IsShowPaymetWindowOnStart;
            isUpdatePaymentFromField.IsChecked = clientSettings.IsUpdatePaymentFromField;
            isShowConfirmPaymentWindow.IsChecked = clientSettings.IsShowConfirmPaymentWindow;

            isEnableTimeoutPayment.IsChecked = clientSettings.IsEnableTimeoutPayment;

            isUsdCurrencyDownload.IsChecked = clientSettings.IsUsdCurrencyDownload;

            // The timeout field can be edited only when timed payment sending is on.
            // enableTimeoutChecked applies the same rule when the checkbox changes later.
            if (clientSettings.IsEnableTimeoutPayment)
                paymentSendingTimeout.IsEnabled = true;
            else
                paymentSendingTimeout.IsEnabled = false;
            paymentSendingTimeout.Value = clientSettings.PaymentSendingTimeout;

            #endregion

            #region АВТООБНОВЛЕНИЕ

            // Any UpdateMode other than Auto or Check, unknown bytes included, shows as
            // "disabled".
            var updateMode = (UpdateMode) clientSettings.UpdateMode;
            if (updateMode == UpdateMode.Auto)
                autoUpdate.IsChecked = true;
            else if (updateMode == UpdateMode.Check)
                checkUpdate.IsChecked = true;
            else
                disableUpdate.IsChecked = true;

            #endregion

            // Only the rate list is assigned here. The saved rate is selected later, in
            // printer_Checked, when the fiscal mode is chosen.
            cbBaudRate.DataContext = rates;

            // Section numbers are shown as stored. Save_Click checks them only when the fiscal
            // register mode is saved.
            int paymentSection = clientSettings.PaymentsFiscalSection;
            int productSection = clientSettings.ProductsFiscalSection;

            PaymentSectionUpDown.Value = paymentSection;
            ProductsSectionUpDown.Value = productSection;

            if (clientSettings.UseBdpn)
                useBdpnOnline.IsChecked = true;
            else
                useBdpnOnline.IsChecked = false;
            if (clientSettings.CheckConnection)
                checkInternetConnection.IsChecked = true;
            else
                checkInternetConnection.IsChecked = false;
            if (clientSettings.LoadBanProviders)
                loadBanProviders.IsChecked = true;
            else
                loadBanProviders.IsChecked = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Заполнение списков настроек работы с ККТ по 54-ФЗ
        /// </summary>
        private void InitCombos()
        {
            //система налогообложения
            fz54_Tax = new Dictionary<int, string>
                           {
                               {-1, "По умолчанию"},
                               {1, "ОСН"},
                               {2, "УСН доход"},
                               {4, "УСН доход-расход"},
                               {8, "ЕНВД"},
                               {16, "ЕСН"},
                               {32, "ПСН"}
                           };

            //признак агента
            fz54_Agent = new Dictionary<int, string>
                             {
                                 {-1, "По умолчанию"},
                                 {0, "Не является платежным агентом"},
                                 {1, "БПА"},
                                 {2, "БПСА"},
                                 {4, "ПА"},
                                 {8, "ПСА"},
                                 {16, "Поверенный"},
                                 {32, "Комиссионер"},
                                 {64, "Агент"}
                             };

            //ставка НДС
            fz54_Nds = new Dictionary<int, string>
                           {
                               {1, "ставка НДС 18%"},
                               {2, "ставка НДС 10%"},
                               {3, "ставка НДС расч. 18/118"},
                               {4, "ставка НДС расч. 10/110"},
                               {5, "ставка НДС 0%"},
                               {6, "НДС не облагается"}
                           };

            // Port names come from the system when the window opens. A port that is plugged in
            // later only appears when the window is opened again.
            cbKitComPorts.ItemsSource = System.IO.Ports.SerialPort.GetPortNames();

            // Each 54-FZ combo binds to its dictionary, so SelectedValue is the int key.
            // Save_Click and checkConnectionFZ54_Click cast it back to int.
            cbTaxMode.ItemsSource = fz54_Tax;
            cbTaxMode.DisplayMemberPath = "Value";
            cbTaxMode.SelectedValuePath = "Key";

            cbAgentType.ItemsSource = fz54_Agent;
            cbAgentType.DisplayMemberPath = "Value";
            cbAgentType.SelectedValuePath = "Key";

            cbNdsType.ItemsSource = fz54_Nds;
            cbNdsType.DisplayMemberPath = "Value";
            cbNdsType.SelectedValuePath = "Key";

            // The checkbox is only ever set to true here. If the stored flag is false, it keeps
            // whatever state the XAML gives it.
            if (clientSettings.IsFiscalOnline54)
                useFiscalOnline54.IsChecked = true;

            // A saved port that is no longer present, or a saved code that is not a dictionary
            // key, leaves the combo with no selection. Save_Click then skips that setting and
            // keeps the old value.
            cbKitComPorts.SelectedValue = clientSettings.FiscalOnlinePort54;
            cbTaxMode.SelectedValue = clientSettings.TaxMode;
            cbAgentType.SelectedValue = clientSettings.AgentType;
            cbNdsType.SelectedValue = clientSettings.NdsRate;
        }


        /// <summary>
        /// Closes without writing anything, so changes made in the dialog are discarded.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks the device section first and returns on the first missing field, with an error
        /// label set. When it returns, nothing at all is written, not even the non-device settings.
        /// The device flags are written only after all checks for the chosen mode pass.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            //очистка ошибок
            printerError.Content = string.Empty;
            comPortError.Content = string.Empty;

            // IsChecked is a nullable bool, so it is tested for null before the cast. The branch
            // for the first checked device radio button wins.
            if (notUse.IsChecked != null && (bool) notUse.IsChecked)
            {
                clientSettings.IsEnableWinPrinter = false;
                clientSettings.IsEnableThermoPrinter = false;
                clientSettings.IsFiscal = false;
            }
            else if (useWin.IsChecked != null && (bool) useWin.IsChecked)
            {
                if (printers.SelectedItem == null)
                {
                    printerError.Content = "Выберите принтер";
                    return;
                }

                clientSettings.IsEnableWinPrinter = true;
                clientSettings.IsEnableThermoPrinter = false;
                clientSettings.IsFiscal = false;
                // The item comes from InstalledPrinters, so ToString gives the printer name that
                // printer_Checked later matches against.
                clientSettings.DefaultWinPrinter = printers.SelectedItem.ToString();
            }
            else if (useThermo.IsChecked != null && (bool) useThermo.IsChecked)
            {
                if (printers.SelectedItem == null)
                {
                    printerError.Content = "Выберите принтер";
                    return;
                }
                if (comPorts.SelectedItem == null)
                {
                    comPortError.Content = "Выберите COM-порт";
                    return;
                }

                clientSettings.IsEnableWinPrinter = false;
                clientSettings.IsEnableThermoPrinter = true;
                // The thermal and fiscal modes share DefaultThermoPrinter and
                // DefaultThermoPrinterPort. Saving one mode overwrites the printer model and port
                // stored for the other.
                clientSettings.DefaultThermoPrinter = (byte) printers.SelectedItem;
                clientSettings.DefaultThermoPrinterPort = comPorts.SelectedItem.ToString();
                clientSettings.IsFiscal = false;
            }
            else if (useFiscal.IsChecked != null && (bool) useFiscal.IsChecked)
            {
                if (printers.SelectedItem == null)
                {
                    printerError.Content = "Выберите принтер";
                    return;
                }
                if (comPorts.SelectedItem == null)
                {
                    comPortError.Content = "Выберите COM-порт";
                    return;
                }

                if (cbBaudRate.SelectedItem == null)
                {
                    rateError.Content = "Укажите скорость";
                    return;
                }

                // PaymentSectionUpDown must be at least 1. ProductsSectionUpDown is rejected only
                // when negative, so 0 passes this check.
                if (PaymentSectionUpDown.Value <= 0)
                {
                    paymentSectionError.Content = "Значение секции от 1 до 20";
                    return;
                }

                if (ProductsSectionUpDown.Value < 0)
                {
                    productSectionError.Content = "Значение секции от 1 до 20";
                    return;
                }

                clientSettings.IsEnableWinPrinter = false;
                clientSettings.IsEnableThermoPrinter = false;
                clientSettings.DefaultThermoPrinter = (byte) printers.SelectedItem;
                clientSettings.DefaultThermoPrinterPort = comPorts.SelectedItem.ToString();
                clientSettings.IsFiscal = true;
                // The selected item is one of the boxed ints from rates, so the unboxing cast
                // matches. For example, choosing 9600 stores 9600.
                clientSettings.PrinterBaudRate = (int) cbBaudRate.SelectedItem;
                clientSettings.PaymentsFiscalSection = (int) PaymentSectionUpDown.Value;
                clientSettings.ProductsFiscalSection = (int) ProductsSectionUpDown.Value;
            }

            // From here on, every setting is written whenever the device checks passed, whatever
            // device mode was chosen.
            clientSettings.LoginWindowShow = (bool) isShowLoginWindow.IsChecked;

            if (enterMode.SelectedValue != null)
                clientSettings.EnterMode = (byte) enterMode.SelectedValue;

            if ((bool) immediatelySend.IsChecked)
                clientSettings.QueueSendingMode = (byte) QueueSendingMode.Immediately;
            else
                clientSettings.QueueSendingMode = (byte) QueueSendingMode.Sequence;
            // The timeout is saved even when sending is immediate and the field is disabled, so
            // the previous value is kept.
            clientSettings.QueueSendingTimeout = (uint) queueSendingTimeout.Value;


            if (enableAnyBalance.IsChecked != null && (bool) enableAnyBalance.IsChecked)
                clientSettings.PaymentSendMode = (byte) PaymentSendMode.EnableAnyBalance;
            else if (disableInsufficienBalance.IsChecked != null && (bool) disableInsufficienBalance.IsChecked)
                clientSettings.PaymentSendMode = (byte) PaymentSendMode.DisableInsufficienBalance;
            else
                clientSettings.PaymentSendMode = (byte) PaymentSendMode.ReportInsufficientBalance;

            clientSettings.IsShowPaymetWindowOnStart = (bool) isShowPaymetWindowOnStart.IsChecked;
            clientSettings.IsUpdatePaymentFromField = (bool) isUpdatePaymentFromField.IsChecked;
            clientSettings.IsShowConfirmPaymentWindow = (bool) isShowConfirmPaymentWindow.IsChecked;

            clientSettings.IsEnableTimeoutPayment = (bool) isEnableTimeoutPayment.IsChecked;
            clientSettings.PaymentSendingTimeout = (uint) paymentSendingTimeout.Value;

            clientSettings.IsUsdCurrencyDownload = (bool) isUsdCurrencyDownload.IsChecked;

            clientSettings.UseBdpn = (bool) useBdpnOnline.IsChecked;

            clientSettings.CheckConnection = (bool) checkInternetConnection.IsChecked;
            clientSettings.LoadBanProviders = (bool)loadBanProviders.IsChecked;

            if (autoUpdate.IsChecked != null && (bool) autoUpdate.IsChecked)
                clientSettings.UpdateMode = (byte) UpdateMode.Auto;
            else if (checkUpdate.IsChecked != null && (bool) checkUpdate.IsChecked)
                clientSettings.UpdateMode = (byte) UpdateMode.Check;
            else
                clientSettings.UpdateMode = (byte) UpdateMode.Disable;

            if (useFiscalOnline54.IsChecked != null && (bool) useFiscalOnline54.IsChecked)
                clientSettings.IsFiscalOnline54 = true;
            else
                clientSettings.IsFiscalOnline54 = false;

            // A null selection leaves the stored port, tax mode, agent type or VAT rate unchanged
            // instead of clearing it.
            if (cbKitComPorts.SelectedValue != null)
                clientSettings.FiscalOnlinePort54 = cbKitComPorts.SelectedValue.ToString();

            if (cbTaxMode.SelectedValue != null)
                clientSettings.TaxMode = (int)cbTaxMode.SelectedValue;
            if (cbAgentType.SelectedValue != null)
                clientSettings.AgentType = (int)cbAgentType.SelectedValue;
            if (cbNdsType.SelectedValue != null)
                clientSettings.NdsRate = (int)cbNdsType.SelectedValue;
            // Closing the window is the only result of a successful save. Nothing is returned to
            // the caller.
            Close();
        }

        /// <summary>
        /// Shared Checked handler for the four device radio buttons. It clears the earlier errors,
        /// then sets which controls are visible and refills the printer list for the chosen mode.
        /// The saved selection is restored each time, so switching modes back and forth discards
        /// any choice not yet saved.
        /// </summary>
        private void printer_Checked(object sender, RoutedEventArgs e)
        {
            printerError.Content = string.Empty;
            comPortError.Content = string.Empty;

            if (sender == notUse)
            {
                printers.IsEnabled = false;
                comPorts.Visibility = Visibility.Hidden;
                comPortLabel.Visibility = Visibility.Hidden;
                btnFiscal.Visibility = Visibility.Hidden;
                cbBaudRate.Visibility = tbBaudRate.Visibility = Visibility.Hidden;
                gridFiscalSections.Visibility = Visibility.Hidden;
            }
            else if (sender == useWin)
            {
                printers.IsEnabled = true;
                // For the Windows mode the list holds installed printer names. The saved name is
                // selected only if it matches one of these names.
                printers.ItemsSource = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
                printers.SelectedItem = clientSettings.DefaultWinPrinter;

                btnFiscal.Visibility = Visibility.Hidden;
                comPorts.Visibility = Visibility.Hidden;
                comPortLabel.Visibility = Visibility.Hidden;
                cbBaudRate.Visibility = tbBaudRate.Visibility = Visibility.Hidden;
                gridFiscalSections.Visibility = Visibility.Hidden;
            }
            else if (sender == useThermo)
            {
                printers.IsEnabled = true;
                // For the thermal mode the list holds every value of the Printers enum. The stored
                // byte is cast back to that enum to select it.
                printers.ItemsSource = Enum.GetValues(typeof(Printers)).Cast<Printers>();
                printers.SelectedItem = (Printers)clientSettings.DefaultThermoPrinter;

                btnFiscal.Visibility = Visibility.Hidden;
                comPorts.Visibility = Visibility.Visible;
                comPortLabel.Visibility = Visibility.Visible;
                comPorts.ItemsSource = System.IO.Ports.SerialPort.GetPortNames();
                comPorts.SelectedItem = clientSettings.DefaultThermoPrinterPort;

                cbBaudRate.Visibility = tbBaudRate.Visibility = Visibility.Hidden;
                gridFiscalSections.Visibility = Visibility.Hidden;
            }
            else if (sender == useFiscal)
            {
                printers.IsEnabled = true;

                // The fiscal mode lists only the Printers values whose numeric value is 50 or
                // more. If the stored thermal model is below 50, nothing is selected.
                printers.ItemsSource =  Enum.GetValues(typeof(Printers)).Cast<Printers>().Where(p => (int)p >= 50);    
                    
                printers.SelectedItem = (Printers)clientSettings.DefaultThermoPrinter;

                btnFiscal.Visibility = Visibility.Visible;
                comPorts.Visibility = Visibility.Visible;
                comPortLabel.Visibility = Visibility.Visible;
                comPorts.ItemsSource = System.IO.Ports.SerialPort.GetPortNames();
                comPorts.SelectedItem = clientSettings.DefaultThermoPrinterPort;

                cbBaudRate.Visibility = tbBaudRate.Visibility = Visibility.Visible;
                // Restores the saved baud rate. It is selected only if the value is one of the
                // entries in rates.
                cbBaudRate.SelectedItem = clientSettings.PrinterBaudRate;
                gridFiscalSections.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The queue timeout can be edited only in the sequential ("later") mode. Any sender other
        /// than immediatelySend enables it.
        /// </summary>
        private void QueueSendMode_Checked(object sender, RoutedEventArgs e)
        {
            if (sender == immediatelySend)
            {
                queueSendingTimeout.IsEnabled = false;
            }
            else
            {
                queueSendingTimeout.IsEnabled = true;
            }
        }

        /// <summary>
        /// Escape closes the window without saving, the same as Cancel.
        /// </summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Закрытие окна при нажатии кнопки Escape
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Queries the shared device in GlobalApp.FR and shows its info string, adding whether it
        /// is fiscalized. For the two device families it checks a device state that makes it warn
        /// and stop. If a receipt is still open, it offers to close it. The finally block always
        /// calls GlobalApp.ResetFR and restores the cursor. This includes the early returns and any
        /// exception, which the empty catch absorbs with no message.
        /// </summary>
        private void btnFiscal_Click(object sender, RoutedEventArgs e)
        {
            fiscalError.Content = string.Empty;
            try
            {
                Cursor = Cursors.Wait;
                IFiscalPrinter FR = GlobalApp.FR;
                string info = null;
                if (FR != null)
                {
                    if (!string.IsNullOrEmpty(FR.Info))
                    {
                        info = FR.Info + (FR.IsFiscal ? "; фискал." : "; не фискал.");                                             
                        fiscalInfo.Text = info;
                    }
                    else
                    {
                        fiscalInfo.Text = "Ошибка получения свойств устройства";
                    }

                    // For BasePayKioskDevice, an error byte of 136 shows the warning and returns.
                    // The open-receipt check below is then skipped, although finally still resets
                    // the device.
                    if (FR is BasePayKioskDevice)
                    {
                        if (FR.LastErrorByte == 136)
                        {
                            MessageBox.Show("Смена превысила 24 часа, необходимо снять Z-Отчет!", "WinClient", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;                            
                                                        
                        }                       
                    }
                    else if (FR is BaseYarusDevice)
                    {
                        // For BaseYarusDevice, the high part of FiscalMode is compared with 3. A
                        // match gives the same warning and early return.
                        var fiscalMode = FR.FiscalMode;
                        if (fiscalMode.Hi == 3)
                        {
                            MessageBox.Show("Смена превысила 24 часа, необходимо снять Z-Отчет", "WinClient", MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }
                    }
                    
                    // Only the Yes answer closes the receipt. No and Cancel both leave it open.
                    if (FR.IsOpenCheck)
                    {
                        if (MessageBoxResult.Yes == MessageBox.Show("В ККМ обнаружен открытый чек продажи, Вы хотите его закрыть?",
                                    "WinClient", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
                        {
                            // If CloseCheck fails, the error byte is written to the log for the
                            // programmer. The device is then re-initialised with Init(true)
                            // whether the close succeeded or failed.
                            var ret = FR.CloseCheck();
                            if (!ret)
                            {
                                fiscalError.Content = "Ошибка закрытия чека";
                                Logs.AddToProgrammerLog(string.Format("Ошибка закрытия чека:{0}", FR.LastErrorByte));
                            }
                            
                            FR.Init(true);
                        }
                    }
                }
                else
                {
                    fiscalInfo.Text = "Ошибка инициализации устройства";
                }
            }
            catch
            {
            }
            finally
            {
                GlobalApp.ResetFR();
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Keeps paymentSendingTimeout in step with the checkbox. A null (indeterminate) state
        /// counts as unchecked and disables the field.
        /// </summary>
        private void enableTimeoutChecked(object sender, RoutedEventArgs e)
        {
            if (isEnableTimeoutPayment.IsChecked != null && (bool)isEnableTimeoutPayment.IsChecked)
            {
                paymentSendingTimeout.IsEnabled = true;
            }
            else
            {
                paymentSendingTimeout.IsEnabled = false;
            }
        }

        /// <summary>
        /// Tests the settings currently on screen against a 54-FZ register, without saving them.
        /// All four combos must have a selection first.
        /// </summary>
        private void checkConnectionFZ54_Click(object sender, RoutedEventArgs e)
        {
            if (cbKitComPorts.SelectedValue == null || cbTaxMode.SelectedValue == null || cbAgentType.SelectedValue == null || cbNdsType.SelectedValue == null)
            {
                MessageBox.Show("Укажите все необходимые параметры");
                return;
            }

            string err = null;

            var port = cbKitComPorts.SelectedValue.ToString();
            var taxMode = (int)cbTaxMode.SelectedValue;
            var agentType = (int)cbAgentType.SelectedValue;
            // VAT rate is read here but plays no part in the check below.
            int ndd = (int)cbNdsType.SelectedValue;

            tbKkt54Info.Text = string.Empty;

            // Opens a new Kit_Online on the chosen port, separate from GlobalApp.FR. The
            // connection to the shared device is left as it is.
            var FR = new Kit_Online(port);

            try
            {
                FR.Initialize();
                
                // A register that initialises but is not fiscalized counts as an error. Its
                // message is shown in place of the fiscal information.
                if (!FR.IsFiscalized)
                    err = "ККТ не фискализирована";
            }
            catch (CashregisterException cre)
            {
                // Register exceptions show their own message as is. Any other exception is
                // prefixed as an unknown initialisation error. In both cases the check stops.
                err = cre.Message;
            }
            catch (Exception exAll)
            {
                err = string.Format("Неизвестная ошибка инициализации: {0}", exAll.Message);
            }

            if (!string.IsNullOrEmpty(err))
            {
                tbKkt54Info.Text = err;
                return;
            }

            tbKkt54Info.Text = "ККТ фискализирована" + Environment.NewLine + FR.GetFiscalInformation();

            // The "default" entries use the key -1. They are clamped to 0 before the byte cast,
            // because an unchecked cast of -1 would give 255. For example, a tax mode of -1
            // becomes 0, and "OSN" (key 1) stays 1.
            if (taxMode < 0)
                taxMode = 0;
            if (agentType < 0)
                agentType = 0;

            // All tax and agent keys fit in a byte, the largest being 64. The register compares
            // them with the tax system and agent type it was registered with.
            bool checkTaxAgent = FR.TaxAgentCompare((byte)taxMode, (byte)agentType);

            if (!checkTaxAgent)
            {
                // A mismatch only warns. It does not stop the user from saving these values with
                // Save_Click.
                MessageBox.Show("Несоответствие выбранной СНО и(или) признака агента с данными регистрации ККТ", "WinClient", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            MessageBox.Show("Успешно", "WinClient", MessageBoxButton.OK, MessageBoxImage.Information);

        }

        #endregion
    }
}

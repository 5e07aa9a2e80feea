/*
 * Builds and shows a modal service window for the terminal. The constructor stores the data stores
 * and devices it is given, fills in status texts for the printer, bill validator, signal, server
 * and queues, and enables buttons only for devices that were passed in. It then fills note and
 * coin counts for the current country and calls ShowDialog itself, so it blocks until the window
 * closes. While the window is open, queue counts follow events that are subscribed in
 * Window_Loaded and removed in Window_Closed, and background work (test print, connection check,
 * pin pad keys) reaches the controls through the Dispatcher. A bill validator test runs the wallet
 * on a background thread with a one-second countdown timer, and the exit, restart and reconnect
 * buttons report the user's choice through public static flags and static events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using pelranix;
using windows.Encashments;
using windows.EncashmentsCoin;
using devices;
using System.Threading;
using ClientServer;
using Pages;
using devices.PinPad;

namespace windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IMainWindow, IPinPadPage
    {
        /// <summary>
        /// Закрытие формы через кнопку
        /// </summary>
        public static bool isClosedButtonPressed = false;

        /// <summary>
        /// Рестарт через кнопку
        /// </summary>
        public static bool isDeleteRestartButtonPressed = false;

        /// <summary>
        /// Переконфигурация интернета через кнопку
        /// </summary>
        public static bool isDeleteConnectionButtonPressed = false;

        /// <summary>
        /// Если формаля открыта то  истина
        /// </summary>
        public static bool isMainFormShow = false;

        /// <summary>
        /// Если идет тест купюроприемника в данный момент.
        /// </summary>
        public static bool ItsTestWallet = false;

        /// <summary>
        /// Событие перезапуска формы
        /// </summary>
        public static event Action onRestartButtonClick;

        /// <summary>
        /// Событие закрытия формы
        /// </summary>
        public static event Action MainWindowClosed;

        /// <summary>
        /// получена ли информация о персоне флаг
        /// </summary>
        public static bool isPersonDataCheched = false;

        /// <summary>
        /// Строка состояния теста купюроприемника
        /// </summary>
        public static string TestWalletString;

        /// <summary>
        /// Settings object from the constructor, read by the pin pad labels, the test cheque and
        /// most settings windows; the fiscal buttons check it for null before use.
        /// </summary>
        ClientSettings clientSettings { get; set; }

        /// <summary>
        /// Bill validator encashment store: its CurrentEncashment feeds the note counts, and its
        /// EncashmentsForRegistration count feeds the unsent-encashment text.
        /// </summary>
        private EncashmentDAL encashmentDal;
        /// <summary>
        /// Coin encashment store, added into the same totals and texts as encashmentDal; in the
        /// Russian layout its Nominal1 to Nominal4 fill the coin rows.
        /// </summary>
        private EncashmentCoinDAL encashmentCoinDal;
        /// <summary>
        /// Passed unchanged to DispenserWindow together with Dispenser.
        /// </summary>
        private FillUpMoneyDAL dispenseDal;
        /// <summary>
        /// Printer used for the test cheque; the same object is also cast to the two fiscal
        /// interfaces below.
        /// </summary>
        private IPrinter printer;
        /// <summary>
        /// Non-null only when the printer implements IFiscalPrinter; enables the fiscal settings
        /// and fiscal payment windows.
        /// </summary>
        private IFiscalPrinter fiscal;
        /// <summary>
        /// Non-null only when the printer implements IOnlineFiscal54; this case takes precedence
        /// over fiscal both in the constructor and in FiscalPrinterSettingButton_Click.
        /// </summary>
        private IOnlineFiscal54 fiscalOnline;
        /// <summary>
        /// Stored only when no validator fault status is set at construction, so in fault states it
        /// stays null and ActivateValidator and DesactivateValidator do nothing.
        /// </summary>
        private IWallet Wallet;
        /// <summary>
        /// May be null; it is stopped before leaving the program only when present.
        /// </summary>
        private IWatchDog WatchDog;
        private IDispenser Dispenser;
        /// <summary>
        /// Passed through unchanged to the encashment and encashment history windows.
        /// </summary>
        private SerializableDictionary<string, string> sDictionary;
        /// <summary>
        /// Seconds left in the validator test: set to 20 at start, cut to 3 once a result is shown,
        /// and the test stops when it reaches 0.
        /// </summary>
        private int TestWalletCounter;
        /// <summary>
        /// One-second timer for the validator test, created anew on each test start and null until
        /// the first one, hence the null checks before Dispose.
        /// </summary>
        private System.Windows.Forms.Timer TimerTestWallet;
        /// <summary>
        /// Ten-minute timer that re-enables UpdateButton after an update request; it disposes
        /// itself on its first tick.
        /// </summary>
        private System.Windows.Forms.Timer TimerUpdateButton;
        /// <summary>
        /// Set once the inserted note has been reported, so the result text and the shortened
        /// countdown are applied only once per test.
        /// </summary>
        private bool TestWalletIsWork;
        /// <summary>
        /// Background thread running Wallet.WorkCycle during a test; as a background thread it does
        /// not keep the process alive.
        /// </summary>
        private Thread WalletThread;
        /// <summary>
        /// Country captured at construction; reused when the encashment windows open and when the
        /// counts are refreshed.
        /// </summary>
        private Country currentCountry;
        /// <summary>
        /// Port dictionary handed to SettingsWindow; may be null because the parameter defaults to
        /// null.
        /// </summary>
        private Dictionary<string, string> PortDicts;
        /// <summary>
        /// The coin device as a BaseCCTalkDevice; null when the given ICoinSolve is not of that
        /// type, which leaves the coin test button disabled and blocks its window.
        /// </summary>
        private BaseCCTalkDevice coinSolve;

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="encashmentDal"></param>
        /// <param name="sDictionary"></param>
        /// <param name="wallet"></param>
        /// <param name="printer"></param>
        /// <param name="SignalLevel">уровень сигнала</param>
        /// <param name="ActiveServer">активный сервер</param>
        /// <param name="cs">информация из файла настроек клиента</param>
        /// <param name="incassationcoinbase"></param>
        /// <param name="watchdog"></param>
        /// <param name="country"></param>
        public MainWindow(EncashmentDAL encashmentDal, SerializableDictionary<string, string> sDictionary, IWallet wallet, IPrinter printer, IDispenser dispenser, int SignalLevel, string ActiveServer, ClientSettings cs, EncashmentCoinDAL incassationcoinbase, FillUpMoneyDAL dispenseDBase, IWatchDog watchdog, ICoinSolve cSolve, Country country = Country.Russia, Dictionary<string, string> PD = null)
        {
            // Any exception during setup or from the dialog itself is only logged, so the caller
            // gets control back; a failure before ShowDialog means the window is never shown.
            try
            {
                //если форма уже открыта то не делать ничего
                if (isMainFormShow) return;

                // Must run before any control is touched. A second instance created while one is
                // open returns before this call and is never shown, because isMainFormShow is set
                // in Window_Loaded and cleared in Window_Closed.
                InitializeComponent();
                // Appends the version to the existing caption text rather than replacing it.
                SetVertionText();
                //обработки полученных параметров
                this.encashmentDal = encashmentDal;
                encashmentCoinDal = incassationcoinbase;
                // Stored before ChangePinPadButton, which reads it.
                clientSettings = cs;
                currentCountry = country;
                PortDicts = PD;
                ChangePinPadButton();

                //часть статусных строчек
                PrinterTestButton.IsEnabled = true;
                // The printer checks form a priority chain: only the first matching fault is
                // shown. For example, with both hardwareError and paperLack set, the jammed-paper
                // text appears. Any fault disables printer settings.
                if (TerminalStatus.InStatus(TerminalStatuses.hardwareError)) //зажевана бумага
                {
                    TextPrinterStatus.Text = "Зажевана бумага";
                    PrinterSettingButton.IsEnabled = false;
                }
                else if (TerminalStatus.InStatus(TerminalStatuses.paperLack))//закончилась бумага
                {
                    TextPrinterStatus.Text = "Закончилась бумага";
                    PrinterSettingButton.IsEnabled = false;
                }
                else if (TerminalStatus.InStatus(TerminalStatuses.printerIsNotAvaible)) //принтер не доступен
                {
                    TextPrinterStatus.Text = "Принтер не доступен";
                    PrinterSettingButton.IsEnabled = false;
                }
                else if (TerminalStatus.InStatus(TerminalStatuses.printerIsNotFound))//принтер не найден
                {
                    TextPrinterStatus.Text = "Принтер не найден.";
                    PrinterSettingButton.IsEnabled = false;
                }
                else
                {
                    TextPrinterStatus.Text = "Ок";
                    PrinterSettingButton.IsEnabled = true;
                }

                //остальное
                this.printer = printer;

                // The test button is enabled even in fault states; with a fault the wallet is not
                // stored, so a test only runs the countdown.
                WalletTestButton.IsEnabled = true;
                // walletEatMoney is checked before walletIsNotFound, so a jam is reported when
                // both are set.
                if (TerminalStatus.InStatus(TerminalStatuses.walletEatMoney))
                {
                    TextWalletStatus.Text = "Зажевана купюра в купюроприемнике";
                }
                else if (TerminalStatus.InStatus(TerminalStatuses.walletIsNotFound))
                {
                    TextWalletStatus.Text = "Не найден купюроприемник";
                }
                else
                {
                    TextWalletStatus.Text = "Ок";
                    // Only the Ok branch keeps the wallet for testing.
                    Wallet = wallet;
                }

                SignalLevelText.Text = SignalLevel.ToString();

                ActiveServerText.Text = ActiveServer;

                // Initial count of unsent payments; PaymentCountChange rewrites this text whenever
                // the count changes while the window is open.
                PaymentCountText.Text = "В данный момент в базе автомата " + PaymentBase.PaymentCount + " неотправленных платежей.";

                // Shows both unsent encashment counts; ChangeUnregisteredIncassationCount later
                // rewrites this text as one line without the line break.
                IncassationCountText.Text = " В данный момент в базе автомата " + this.encashmentDal.EncashmentsForRegistration.Count + " неотправленных инкасаций купюрника " + Environment.NewLine + " и " + this.encashmentCoinDal.EncashmentsForRegistration.Count + " неотправленных инкасаций монетника";

                if (watchdog != null)
                {
                    WatchDogButton.IsEnabled = true;
                }
                // Stored even when null; ButtonExitProgramm_Click checks for null before stopping
                // it.
                WatchDog = watchdog;

                //ФР
                fiscalOnline = printer as IOnlineFiscal54;
                // Both casts use as, so a printer implementing neither interface gives two nulls
                // and hides both fiscal buttons. An online fiscal printer enables only the
                // settings button and leaves the payment settings button untouched.
                fiscal = printer as IFiscalPrinter;
                if (fiscalOnline != null)
                {
                    FiscalSettingButton.IsEnabled = true;
                    FiscalSettingButton.Visibility = Visibility.Visible;
                }
                else if (fiscal != null) //фискальный регистратор
                {
                    FiscalSettingButton.IsEnabled = true;
                    FiscalSettingButton.Visibility = Visibility.Visible;

                    FiscalPaymentSetingsButton.IsEnabled = true;
                    FiscalPaymentSetingsButton.Visibility = Visibility.Visible;
                }
                else
                {
                    FiscalSettingButton.IsEnabled = false;
                    FiscalSettingButton.Visibility = Visibility.Hidden;

                    FiscalPaymentSetingsButton.IsEnabled = false;
                    FiscalPaymentSetingsButton.Visibility = Visibility.Hidden;
                }

                //монетник, евросолв
                coinSolve = cSolve as BaseCCTalkDevice;
                // Only a ccTalk-based coin device gets its test button enabled.
                if (coinSolve != null)
                {
                    CoinSolveTestButton.IsEnabled = true;
                }

                //выдатчик
                Dispenser = dispenser;
                // The dispenser button is enabled only when a dispenser was passed in.
                if (Dispenser != null)
                {
                    DispenserButton.IsEnabled = true;
                }

                dispenseDal = dispenseDBase;

                //получили инфо про купюры
                this.sDictionary = sDictionary;

                // A failure while filling the counts is logged on its own so the dialog still
                // opens.
                try
                {
                    SetNoteCounts(country);
                }
                catch (Exception exc)
                {
                    Logs.AddToProgrammerLog("MainWindow.SetNoteCounts(country);");
                    Logs.AddToExceptionLog(exc);
                }

                // Shows the window modally from inside the constructor, so the constructor returns
                // only after the window has closed and any button flags are already set.
                ShowDialog();
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog(exc);
            }
        }

        /// <summary>
        /// вывод версии клиентской программы
        /// </summary>
        private void SetVertionText()
        {
            // Loads Integrator.exe from the current working directory, not the executable's
            // folder, and appends its assembly version; any failure, such as a missing file,
            // appends Unknown instead.
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(Environment.CurrentDirectory + "\\Integrator.exe");
                ClientVersionText.Text += assembly.GetName().Version.ToString();
            }
            catch (Exception)
            {
                ClientVersionText.Text += "Unknown";
            }
        }

        /// <summary>
        /// меняем текст на кнопках для пинпада
        /// </summary>
        private void ChangePinPadButton()
        {
            try
            {
                // Pin pad modes 1 and 2 relabel three buttons to show their pin pad keys; other
                // values keep the existing labels. Exceptions, including one from a null
                // clientSettings, are ignored.
                if (clientSettings.PinPad == 1 || clientSettings.PinPad == 2)
                {
                    CancelTB.Text = "Выход [CANCEL]";
                    UpdateTB.Text = "Запустить обновление [*]";
                    RestartTB.Text = "Перезапустить программу [#]";
                    CancelTB.Margin = new Thickness(10, 0, 10, 0);
                    UpdateTB.Margin = new Thickness(10, 0, 10, 0);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// обновление информации о внесенных деньгах на текущую дату
        /// </summary>
        /// <param name="country"></param>
        private void SetNoteCounts(Country country)
        {
            // учет и настройка для текущей модели
            if (country == Country.Russia)
            {
                // Russian layout: the total count and sum add notes and coins. Coin Nominal1 to
                // Nominal4 fill the 1, 2, 5 and 10 rows, and the 10 row adds coin Nominal4 to note
                // Nominal2; for example, 3 coins and 4 notes show 7.
                AllNotesCountText.Text = (encashmentDal.CurrentEncashment.TotalCount + encashmentCoinDal.CurrentEncashment.TotalCount).ToString();
                OneCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal1.ToString();
                TwoCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal2.ToString();
                FivesCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal3.ToString();
                TensCountText.Text = (encashmentCoinDal.CurrentEncashment.Nominal4 + encashmentDal.CurrentEncashment.Nominal2).ToString();
                FiftiesCountText.Text = encashmentDal.CurrentEncashment.Nominal3.ToString();
                HundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal4.ToString();
                // Note slots are not in denomination order here: Nominal8 feeds the 200 row,
                // Nominal9 the 2000 row and Nominal7 the 5000 row.
                TwoHundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal8.ToString();
                FiveHundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal5.ToString();
                ThousandsCountText.Text = encashmentDal.CurrentEncashment.Nominal6.ToString();
                TwoThousandsCountText.Text = encashmentDal.CurrentEncashment.Nominal9.ToString();
                FiveThousandsCountText.Text = encashmentDal.CurrentEncashment.Nominal7.ToString();

                AllNotesAmountText.Text = (encashmentDal.CurrentEncashment.TotalSumm + encashmentCoinDal.CurrentEncashment.TotalSumm).ToString();
            }
            
            // These are separate ifs, but each compares a single country, so at most one block
            // runs; any other country leaves the counts untouched and only sets the encashment
            // button.
            if (country == Country.Kazakhstan)
            {
                // Kazakh layout relabels the first seven rows to 200 through 20000 and blanks the
                // last four captions; the value fields of those four rows are not set here.
                OneCountTextBlock.Text = "200:"; TwoCountTextBlock.Text = "500:"; FiveCountTextBlock.Text = "1000:"; TenCountTextBlock.Text = "2000:";
                FiftiesCountTextBlock.Text = "5000:"; HundredsCountTextBlock.Text = "10000:"; TwoHundredsCountTextBlock.Text = "20000:";
                FiveHundredsCountTextBlock.Text = ""; ThousandsCountTextBlock.Text = ""; TwoThousandsCountTextBlock.Text = ""; FiveThousandsCountTextBlock.Text = "";

                AllNotesCountText.Text = (encashmentDal.CurrentEncashment.TotalCount + encashmentCoinDal.CurrentEncashment.TotalCount).ToString();
                AllNotesAmountText.Text = (encashmentDal.CurrentEncashment.TotalSumm + encashmentCoinDal.CurrentEncashment.TotalSumm).ToString();

                // Notes Nominal1 to Nominal6 fill the 200 to 10000 rows and Nominal8 the 20000
                // row, while coin Nominal1 to Nominal4 go to the separate coin rows made visible
                // below.
                OneCountText.Text = encashmentDal.CurrentEncashment.Nominal1.ToString();
                TwoCountText.Text = encashmentDal.CurrentEncashment.Nominal2.ToString();
                FivesCountText.Text = encashmentDal.CurrentEncashment.Nominal3.ToString();
                TensCountText.Text = encashmentDal.CurrentEncashment.Nominal4.ToString();
                FiftiesCountText.Text = encashmentDal.CurrentEncashment.Nominal5.ToString();
                HundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal6.ToString();
                tenCoinCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal1.ToString();
                twentyCoinCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal2.ToString();
                fiftyCoinCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal3.ToString();
                hundredCoinCountText.Text = encashmentCoinDal.CurrentEncashment.Nominal4.ToString();

                TwoHundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal8.ToString();

                tenCoinCountText.Visibility = Visibility.Visible;
                twentyCoinCountText.Visibility = Visibility.Visible;
                fiftyCoinCountText.Visibility = Visibility.Visible;
                hundredCoinCountText.Visibility = Visibility.Visible;

                tenCoinCountTextBlock.Visibility = Visibility.Visible;
                twentyCoinCountTextBlock.Visibility = Visibility.Visible;
                fiftyCoinCountTextBlock.Visibility = Visibility.Visible;
                hundredCoinCountTextBlock.Visibility = Visibility.Visible;
            }

            if (country == Country.Ukraine)
            {
                // Ukrainian layout counts only the note store; coins are left out of both totals.
                AllNotesCountText.Text = encashmentDal.CurrentEncashment.TotalCount.ToString();
                AllNotesAmountText.Text = encashmentDal.CurrentEncashment.TotalSumm.ToString();

                // Six rows are relabelled 1 to 100 and filled from note Nominal1 to Nominal6; the
                // five remaining rows and their captions are hidden.
                TenCountTextBlock.Text = "1:";
                FiftiesCountTextBlock.Text = "5:";
                HundredsCountTextBlock.Text = "10:";
                FiveHundredsCountTextBlock.Text = "20:";
                ThousandsCountTextBlock.Text = "50:";
                TwoThousandsCountTextBlock.Text = "100:";
                TensCountText.Text = encashmentDal.CurrentEncashment.Nominal1.ToString();
                FiftiesCountText.Text = encashmentDal.CurrentEncashment.Nominal2.ToString();
                HundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal3.ToString();
                FiveHundredsCountText.Text = encashmentDal.CurrentEncashment.Nominal4.ToString();
                ThousandsCountText.Text = encashmentDal.CurrentEncashment.Nominal5.ToString();
                TwoThousandsCountText.Text = encashmentDal.CurrentEncashment.Nominal6.ToString();
                OneCountTextBlock.Visibility = OneCountText.Visibility = TwoCountTextBlock.Visibility = TwoCountText.Visibility = FiveCountTextBlock.Visibility = FivesCountText.Visibility =
                TwoHundredsCountTextBlock.Visibility = TwoHundredsCountText.Visibility = FiveThousandsCountTextBlock.Visibility = FiveThousandsCountText.Visibility = Visibility.Hidden;
            }

            // The encashment button is enabled when either store holds a positive sum; for
            // example, notes 0 and coins 15 enable it. This also runs after the encashment window
            // closes, so it can be disabled again.
            if (encashmentDal.CurrentEncashment.TotalSumm > 0 || encashmentCoinDal.CurrentEncashment.TotalSumm > 0)
            {
                ButtonTerminalIncassation.IsEnabled = true;
            }
            else { ButtonTerminalIncassation.IsEnabled = false; }
        }

        #region IMainWindow
        public event ObjectTransferHandler onObjectTransfer;

        /// <summary>
        /// выход
        /// </summary>
        private void ButtonExitForm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Resets the validator test state the same way the end of the countdown does, then
                // stops the validator; errors are swallowed so the window still closes.
                TestWalletCounter = 10;
                TimerTestWallet.Enabled = false;
                TextWalletCount.Text = "";
                WalletTestButton.IsEnabled = true;
                TestWalletString = "";
                ItsTestWallet = false;

                DesactivateValidator();
            }
            catch { }
            //освобождаем ресурсы таймера
            if (TimerTestWallet != null)
            {
                // The timer exists only if a test was started; ItsTestWallet is cleared again
                // outside the try in case a step above threw.
                TimerTestWallet.Dispose();
            }
            ItsTestWallet = false;
            Close();
        }

        /// <summary>
        /// смс-настройки
        /// </summary>
        private void ButtonSmsSettings_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same modal SMS settings window as SmsSettingsButton_Click.
            SMSSettingsWindow wnd = new SMSSettingsWindow();
            wnd.ShowDialog();
        }

        /// <summary>
        /// дополнительнные настройки
        /// </summary>
        private void ButtonSecretMenuSettings_Click(object sender, RoutedEventArgs e)
        {
            // Works on the shared clientSettings object, so changes are visible to this window
            // afterwards.
            OptionSettings wnd = new OptionSettings(clientSettings);
            wnd.ShowDialog();
        }

        /// <summary>
        /// окно просмотров текущих логов
        /// </summary>
        private void ButtonLog_Click(object sender, RoutedEventArgs e)
        {
            // The log window's auto-scroll follows the client setting.
            LogsWindow wnd = new LogsWindow(clientSettings.AutoScrollingLog);
            wnd.ShowDialog();
        }

        /// <summary>
        /// интернет-настройки
        /// </summary>
        private void InternetSettings_Click(object sender, RoutedEventArgs e)
        {
            // Closes first, then raises the flag; code that reads it after the constructor's modal
            // call returns sees it set.
            this.Close();
            isDeleteConnectionButtonPressed = true;
        }

        /// <summary>
        /// выход из программы
        /// </summary>
        private void ButtonExitProgramm_Click(object sender, RoutedEventArgs e)
        {
            // Only on confirmation: the watchdog is stopped first (a failure is logged and does
            // not block the exit), then the window closes and isClosedButtonPressed is set.
            if (MessageBox.Show("Вы действительно хотите выйти из программы?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (WatchDog != null)
                    try
                    {
                        WatchDog.Stop();
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Ошибка остановки потока сторожевика", ex);
                    }
                this.Close();
                isClosedButtonPressed = true;
            }
        }

        /// <summary>
        /// полный перезапуск пк
        /// </summary>
        private void ButtonDeleteRestart_Click(object sender, RoutedEventArgs e)
        {
            // Same close-then-flag order as InternetSettings_Click, using the full restart flag.
            this.Close();
            isDeleteRestartButtonPressed = true;
        }

        /// <summary>
        /// Открыть окно инкассаций
        /// </summary>
        private void ButtonTerminalIncassation_Click(object sender, RoutedEventArgs e)
        {
            // The encashment window gets the same stores; after it closes, the counts and the
            // encashment button are refreshed from their current state.
            IncassationWindow wnd = new IncassationWindow(encashmentDal, encashmentCoinDal, printer, sDictionary, clientSettings, currentCountry);
            wnd.ShowDialog();
            SetNoteCounts(currentCountry);
        }

        /// <summary>
        /// Открыть окно истории инкассаций
        /// </summary>
        private void ButtonIncassationStory_Click(object sender, RoutedEventArgs e)
        {
            IncassationHistoryWindow wnd = new IncassationHistoryWindow(encashmentDal, encashmentCoinDal, printer, sDictionary, clientSettings, currentCountry);
            wnd.ShowDialog();
        }

        /// <summary>
        /// обработка закрытия окна 
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Removes exactly the handlers added in Window_Loaded; PaymentBase's event is static
            // and would otherwise keep this closed window reachable and keep updating its
            // controls.
            encashmentDal.onChangeUnregisteredCount2 -= ChangeUnregisteredIncassationCount;
            encashmentCoinDal.onChangeUnregisteredCount2 -= ChangeUnregisteredIncassationCount;
            pelranix.PaymentBase.OnPaymentCountChange -= PaymentCountChange;
            // Clearing the flag lets the next MainWindow open; MainWindowClosed subscribers are
            // notified after that.
            isMainFormShow = false;
            if (MainWindowClosed != null)
                MainWindowClosed();
        }

        /// <summary>
        /// обработка загрузки окна. делегаты для компонентов
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Counts are tracked only from load onward; setting isMainFormShow here is what blocks
            // a second instance.
            encashmentDal.onChangeUnregisteredCount2 += ChangeUnregisteredIncassationCount;
            encashmentCoinDal.onChangeUnregisteredCount2 += ChangeUnregisteredIncassationCount;
            pelranix.PaymentBase.OnPaymentCountChange += PaymentCountChange;
            isMainFormShow = true;
        }

        /// <summary>
        /// попытка печати тестового чека
        /// </summary>
        private void PrinterTestButton_Click(object sender, RoutedEventArgs e)
        {
            // Builds a sample cheque from fixed placeholder values plus the real terminal id and
            // cheque layout settings; nothing is printed when no printer was given.
            string textAllCheque = string.Empty;
            try
            {
                if (printer != null)//1111 и 1 - заглушки для тестового чека. id платежа и количество символов отрезаемых
                {
                    textAllCheque = ChecksAndText.GetCheckText("1111", "2222", DateTime.Now, 10, 10, "9123456789", pelranix.PersonData.Data.Terminal_id.ToString(), "Провайдер", "Исполнитель",
                "ИНН", "Контактный телефон", "Адрес", "Дополнительная информация на чеке", clientSettings.ShortCheck, clientSettings.LongCheck, currentCountry, clientSettings.PrintEmptyLine,
                null, 1, "9123456789", null, "Default", "Default", false, "", false);


                    // Prints through delegate BeginInvoke on a pool thread so the window stays
                    // responsive; nothing waits for the result or reports it.
                    Action<string> act = APrint;
                    act.BeginInvoke(textAllCheque, null, null);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка формирования тестового чека");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Асинхронная печать на принтер
        /// </summary>
        private void APrint(string arg)
        {
            try
            {
                // The check counter is incremented only when Print returns without throwing; any
                // error is ignored.
                printer.Print(arg);
                pelranix.CheckCounterBase.Increment();
            }
            catch { }
        }

        /// <summary>
        /// попытка распознавания купюры
        /// </summary>
        private void WalletTestButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starts a 20-second test in which each one-second tick decrements the counter;
                // the button stays disabled until the test ends or the window exits, so repeated
                // clicks cannot start extra timers.
                TestWalletIsWork = false;
                TimerTestWallet = new System.Windows.Forms.Timer();
                TimerTestWallet.Interval = 1000;
                TimerTestWallet.Tick += new EventHandler(timerWallet_Tick);
                TimerTestWallet.Enabled = true;
                TestWalletCounter = 20;
                WalletTestButton.IsEnabled = false;
                TestWalletString = "Вставьте купюру в купюроприемник.";
                // ItsTestWallet and TestWalletString are public static, so other code can see that
                // a test is running and write the result text that the tick reads.
                ItsTestWallet = true;

                // The validator is started last, once the countdown state is ready.
                ActivateValidator();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// таймер для тестового купюроприемника
        /// </summary>
        private void timerWallet_Tick(object sender, EventArgs e)
        {
            // Each tick decrements first; the counter is checked for zero only after the text
            // update.
            TestWalletCounter--;
            // A result counts only when the shared text contains the substring "0 единиц" and has
            // not been reported yet. The counter then jumps to 3, so the result stays on screen
            // for three more ticks before the test stops.
            if (TestWalletString.Contains("0 единиц") && !TestWalletIsWork)
            {
                TestWalletCounter = 3;
                TextWalletCount.Text = "Вы ввели " + TestWalletString;
                TestWalletIsWork = true;
            }
            else if (TestWalletString == "Вставьте купюру в купюроприемник.")
            {
                TextWalletCount.Text = "Осталось " + TestWalletCounter + " секунд";
            }

            // At zero the test state returns to idle and the validator is stopped; the value 10 is
            // overwritten by the next test start, which sets 20.
            if (TestWalletCounter == 0)
            {
                TestWalletCounter = 10;
                TimerTestWallet.Enabled = false;
                TextWalletCount.Text = "";
                WalletTestButton.IsEnabled = true;
                TestWalletString = "";
                ItsTestWallet = false;
                try
                {
                    DesactivateValidator();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// запуск купюроприемника для теста
        /// </summary>
        private void ActivateValidator()
        {
            try
            {
                // Does nothing when no wallet was kept. MustStop is cleared before activation and
                // set again in DesactivateValidator, and the work cycle thread starts only if
                // Activate returns true.
                if (Wallet != null)
                {
                    Wallet.MustStop = false;
                    if (Wallet.Activate())
                    {
                        WalletThread = new Thread(Wallet.WorkCycle);
                        WalletThread.IsBackground = true;
                        WalletThread.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// остановка купюроприемника после теста
        /// </summary>
        private void DesactivateValidator()
        {
            try
            {
                // Runs MustStop, then Return, then DesActivate; an exception in any step is logged
                // and skips the steps after it.
                if (Wallet != null)
                {
                    Wallet.MustStop = true;
                    Wallet.Return();
                    Wallet.DesActivate();
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// проверка связи с сервером
        /// </summary>
        private void AsyncCallCheckConnection()
        {
            // Runs CheckConnection on a pool thread so the two downloads do not block the window;
            // its output reaches the UI only through SetAsyncText.
            NoParamsDelegate act = new NoParamsDelegate(CheckConnection);
            act.BeginInvoke(null, null);
        }

        /// <summary>
        /// проверка связи с сервером
        /// </summary>
        private void CheckConnection()
        {
            // Clears the previous result; the two probes below run one after the other and each
            // appends its own line.
            SetAsyncText("");
            try
            {
                // The first probe downloads a public page; any exception, including an HTTP error
                // status from WebClient, reports no internet.
                Uri address = new Uri("http://ya.ru");
                System.Net.WebClient client = new System.Net.WebClient();

                DateTime start; //время начала закачки
                byte[] data;

                start = DateTime.Now;

                data = client.DownloadData(address);

                TimeSpan delta;
                int milisec;
                double speed;

                delta = DateTime.Now - start;
                // Elapsed time is rebuilt from the hours, minutes, seconds and milliseconds parts;
                // the days part is not included.
                milisec = (delta.Milliseconds + 1000 * delta.Seconds + 60000 * delta.Minutes + 3600000 * delta.Hours);

                // Rate in bits per millisecond: 50000 bytes in 200 ms gives 400000 / 200 = 2000.
                // Only a positive rate appends the success line, so an empty response appends
                // nothing, while data received in 0 ms gives positive infinity and still counts.
                speed = (data.Length * 8) / (double)milisec;
                if (speed > 0)
                { SetAsyncText("Интернет: связь есть. " + Environment.NewLine); }
            }
            catch
            {
                SetAsyncText("Интернет: связи нет. " + Environment.NewLine);
            }

            try
            {
                //устанавливаем соединение с сервером
                string server = "payhub.example:8083/service.svc";
                // The second probe uses the same timing and rate logic against the service host,
                // and its result is reported separately from the first.
                Uri address = new Uri("http://" + server);
                System.Net.WebClient client = new System.Net.WebClient();

                DateTime start; //время начала закачки
                byte[] data;

                start = DateTime.Now;

                data = client.DownloadData(address);

                TimeSpan delta;
                int milisec;
                double speed;

                delta = DateTime.Now - start;
                milisec = (delta.Milliseconds + 1000 * delta.Seconds + 60000 * delta.Minutes + 3600000 * delta.Hours);

                speed = (data.Length * 8) / (double)milisec;
                if (speed > 0)
                {

                    SetAsyncText("PayHub: связь есть.");
                }
            }
            catch
            {
                SetAsyncText("PayHub: связи нет.");
            }
        }

        /// <summary>
        /// Each click starts another independent check, and overlapping checks write to the same
        /// ConnectionText.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            AsyncCallCheckConnection();
        }

        /// <summary>
        /// An empty text clears ConnectionText and any other text is appended. Off the UI thread
        /// the update goes through Dispatcher.Invoke, which waits for the UI thread.
        /// </summary>
        private void SetAsyncText(string text)
        {
            if (Dispatcher.CheckAccess())
            {
                if (text != "")
                    ConnectionText.Text += text;
                if (text == "")
                    ConnectionText.Text = "";
            }
            else
            {
                Dispatcher.Invoke(new ThreadStart(delegate()
                {
                    if (text != "")
                        ConnectionText.Text += text;
                    if (text == "")
                        ConnectionText.Text = "";
                }));
            }

        }

        /// <summary>
        /// обработка события изменения кол-ва неавторизованных платежей
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaymentCountChange(object sender, EventArgs e)
        {
            // The static PaymentBase event may fire off the UI thread, so the update is marshalled
            // through the Dispatcher when needed.
            if (Dispatcher.CheckAccess())
            {
                PaymentCountText.Text = "В данный момент в базе автомата " + pelranix.PaymentBase.PaymentCount + " платежей.";
            }
            else
            {
                Dispatcher.Invoke(new ThreadStart(delegate()
                {
                    PaymentCountText.Text = "В данный момент в базе автомата " + pelranix.PaymentBase.PaymentCount + " платежей.";
                }));
            }
        }

        /// <summary>
        /// обработка события изменения кол-ва неавторизованных инкассаций
        /// </summary>
        private void ChangeUnregisteredIncassationCount()
        {
            // Same marshalling as PaymentCountChange; both encashment stores raise this, and each
            // call re-reads both counts.
            if (Dispatcher.CheckAccess())
            {
                IncassationCountText.Text = " В данный момент в базе автомата " + encashmentDal.EncashmentsForRegistration.Count
                    + " неотправленных инкасаций купюрника и " + encashmentCoinDal.EncashmentsForRegistration.Count
                    + " неотправленных инкасаций монетника.";
            }
            else
            {
                Dispatcher.Invoke(new ThreadStart(delegate()
                {
                    IncassationCountText.Text = " В данный момент в базе автомата " + encashmentDal.EncashmentsForRegistration.Count
                    + " неотправленных инкасаций купюрника и " + encashmentCoinDal.EncashmentsForRegistration.Count
                    + " неотправленных инкасаций монетника.";
                }));
            }
        }

        private void UpdateButton_Click(object sender, RoutedEventArgs e)
        {
            string message = "Пожалуйста, подождите обновление будет \r\nзапущено в течение нескольких минут";
            // The notice is shown with a 10000 ms setting while the update request is queued.
            AutoClosingMessageBox.Show(message, "Обновление программы", 10000);

            // Queues Tasks.Update and locks the button for 600000 ms (10 minutes), which stops
            // repeat requests both from the window and from the pin pad, since PinPadKeyDown
            // checks UpdateButton.IsEnabled.
            TerminalTask.AddTask(Tasks.Update);
            UpdateButton.IsEnabled = false; //для правильной работы программы-обновлятора
            TimerUpdateButton = new System.Windows.Forms.Timer();
            TimerUpdateButton.Interval = 600000; //после 10 минут разрешить нажимать кнопку обновления снова
            TimerUpdateButton.Tick += new EventHandler(timerUpdateButton_Tick);
            TimerUpdateButton.Start();
        }

        /// <summary>
        /// Fires once: re-enables the button, then stops and disposes its own timer.
        /// </summary>
        private void timerUpdateButton_Tick(object sender, EventArgs e)
        {
            UpdateButton.IsEnabled = true;
            TimerUpdateButton.Stop();
            TimerUpdateButton.Dispose();
        }

        private void PrinterSettingButton_Click(object sender, RoutedEventArgs e)
        {
            // These settings windows are modal and receive the shared clientSettings object.
            PrinterSettingsWindow wnd = new PrinterSettingsWindow(clientSettings);
            wnd.ShowDialog();
        }

        private void ChangeTerminalSettings_Click(object sender, RoutedEventArgs e)
        {
            TerminalDataChangeWindow wnd = new TerminalDataChangeWindow();
            wnd.ShowDialog();
        }

        private void WatchDogButton_Click(object sender, RoutedEventArgs e)
        {
            WatchDogWindow wnd = new WatchDogWindow(clientSettings);
            wnd.ShowDialog();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            PersonDataChangeWindow wnd = new PersonDataChangeWindow();
            wnd.ShowDialog();
            // After the modal window closes, its static result flag is copied here, and a log
            // entry is written when the person data were changed.
            isPersonDataCheched = PersonDataChangeWindow.isPersonDataCheched;
            if (isPersonDataCheched)
            {
                Logs.AddMessageToLog("Номер терминала, логин, пароль персоны были изменены.");
            }
        }


        private void DispenserButton_Click(object sender, RoutedEventArgs e)
        {
            // Reachable only when a dispenser was passed in; its store is handed over with it.
            DispenserWindow wnd = new DispenserWindow(Dispenser, dispenseDal);
            wnd.ShowDialog();
        }

        private void SmsSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            SMSSettingsWindow wnd = new SMSSettingsWindow();
            wnd.ShowDialog();
        }

        private void FiscalPrinterSettingButton_Click(object sender, RoutedEventArgs e)
        {
            // An online fiscal device only shows its information in a message box and returns; the
            // settings window is for the other fiscal printer type and also needs clientSettings.
            if (fiscalOnline != null)
            {
                MessageBox.Show("Подключена онлайн ККТ Терминал-ФА\r\n" + fiscalOnline.GetFiscalInformation(), "Integrator", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            if (fiscal != null && clientSettings != null)
            {
                FiscalSettingWindow wnd = new FiscalSettingWindow(fiscal, clientSettings);
                wnd.ShowDialog();
            }
        }

        private void FiscalPaymentSettingButton_Click(object sender, RoutedEventArgs e)
        {
            if (fiscal != null && clientSettings != null)
            {
                // Requires a fiscal printer and settings, and refuses with a message unless fiscal
                // mode is on in clientSettings.
                if (!clientSettings.IsFiscal)
                {
                    MessageBox.Show("Доступно только в фискальном режиме!\r\nУкажите эту настройку в окне \"Фискальный регистратор\"", "Integrator", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                FiscalPaymentWindow wnd = new FiscalPaymentWindow(clientSettings);
                wnd.ShowDialog();
            }
        }

        #endregion
        /// <summary>
        /// кнопка настроек платежных систем
        /// </summary>
        private void AcquiringButton_Click(object sender, RoutedEventArgs e)
        {
            // PortDicts can be null here when the constructor got none.
            SettingsWindow wnd = new SettingsWindow(clientSettings, PortDicts);
            wnd.ShowDialog();
        }

        /// <summary>
        /// тест монетника через ccTalk
        /// </summary>
        private void CoinSolveTestButton_Click(object sender, RoutedEventArgs e)
        {
            if (coinSolve != null)
            {
                // Reachable only for a ccTalk coin device, which the test window receives
                // directly.
                CoinSolveWindow wnd = new CoinSolveWindow(coinSolve);
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// перезапуск программы
        /// </summary>
        private void RestartButton_Click(object sender, RoutedEventArgs e)
        {
            string message = "Пожалуйста, подождите. Перезапуск будет \r\nвыполнен в течение 30 секунд";
            // Clears the wallet test flag and timer as the exit button does, closes the window,
            // then raises onRestartButtonClick for outside subscribers.
            AutoClosingMessageBox.Show(message, "Перезапуск программы", 10000);
            //освобождаем ресурсы таймера
            if (TimerTestWallet != null)
            {
                TimerTestWallet.Dispose();
            }
            ItsTestWallet = false;
            Close();
            if (onRestartButtonClick != null)
                onRestartButtonClick();
        }

        public void PinPadKeyDown(PinPadKeys key)
        {
            // Pin pad keys may arrive off the UI thread, so handling is queued with
            // Dispatcher.BeginInvoke and this method returns at once; the handlers get null event
            // args, which they do not read.
            Dispatcher.BeginInvoke(new ThreadStart(delegate()
            {
                if (key == PinPadKeys.CancelButton)
                {
                    ButtonExitForm_Click(this, null);
                }
                if (key == PinPadKeys.RestartButton)
                {
                    RestartButton_Click(this, null);
                }
                // Update runs only while UpdateButton is enabled, so the pin pad respects the
                // 10-minute lock.
                if (key == PinPadKeys.UpdateButton && UpdateButton.IsEnabled)
                {
                    UpdateButton_Click(this, null);
                }
            }));
        }
    }
}

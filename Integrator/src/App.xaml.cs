/*
 * Part of the WPF application class for a cash payment terminal. It turns navigation, keyboard and
 * device events into terminal status codes, log lines and UI actions. Page loads update LastAction
 * and the navigation service, and page changes feed the statistic log and the client counters.
 * PinPad key codes come from a serial keyboard or from window key-up events, are mapped to
 * PinPadKeys and passed on. Printer, fiscal, validator and cassette events set and clear
 * TerminalStatus codes, and removing the stacker opens the service window and acts on its static
 * flags. AddPinPad needs clientsettings and nWin set before it runs; unhandled exceptions are
 * appended to Logs\Error.txt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.ServiceModel;
using pelranix;
using Sattelite;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.ServiceModel.Description;

using System.Threading;
using System.Security.Principal;



using devices;
using windows.Encashments;
using windows.EncashmentsCoin;
using ClientServer;
using System.Windows.Interop;
using System.Windows.Controls;

using System.Management;

using devices.PinPad;

using Pages;
using Integrator.States;

namespace Integrator
{
    [Serializable]
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Compile-time country of this build; App_onStacker passes it into the service window as
        /// App.CurrentCountry.
        /// </summary>
        internal const ClientServer.Country CurrentCountry = ClientServer.Country.Russia;
        internal const bool IsOBMENOSoftVersion = false;

        /// <summary>
        /// Настройки клиента (config\\ClientSettings)
        /// </summary>
        internal pelranix.ClientSettings clientsettings;
        /// <summary>
        /// Настройки SMS-оповещения через модем
        /// </summary>
        private SMSConfig smsSettings;
        /// <summary>
        /// Окно "Терминал не работает"
        /// </summary>
        private windows.NotWorkWindow notWorkWindow;
        /// <summary>
        /// Время последнего действия пользователя
        /// </summary>
        internal DateTime LastAction;
        private IWatchDog WatchDog;
        private Thread WatchDogThread;
        /// <summary>
        /// Every use in this part checks for null first; whether it is a CashCodeSM decides how
        /// OnValidatorStateChange detects a jammed bill.
        /// </summary>
        internal IWallet Wallet;
        private IPrinter Printer;
        private ICoinSolve CoinSolve;
        private IHopper Hopper;
        private PinPadKeyboard PinPadKbrd;
        private IDispenser Dispenser;
        private Thread WalletThread;
        private Thread CoinThread;
        private ModemSettings mSettings;
        private Dictionary<string, bool> SMSStates;
        /// <summary>
        /// Loaded by AddPinPad from config\PinPadSettings.xml and keyed by raw key code. It stays
        /// null when the file is missing or does not parse, and then both key handlers fall back to
        /// the default converters.
        /// </summary>
        private SerializableDictionary<int, string> pinPadHandleDictionary;
        private bool Printer_Is_Find;
        private bool Validator_Is_Find;
        private bool ModemListenerMethod_IsExecute;
        /// <summary>
        /// Validator states stored from the last event of a wallet that is not a CashCodeSM.
        /// OnValidatorStateChange reads them before it overwrites them, so its jam check sees the
        /// states from the previous event.
        /// </summary>
        private ValidatorState currentState;
        private ValidatorState previousState;
        private Thread CCNETEmty;
        private ATModemWrapper mWrapper;
        private bool CoinSolve_Is_Find;
        private bool Dispenser_Is_Find;
        private string coinsolve_name;
        private string validator_name;
        private string printer_name;
        private string modem_name;
        private string dispenser_name;
        private string software_version;
        private string DecodedBalance;
        private decimal sim_balance;
        private string sim_phonenumber;
        private SimProvider CurrentProvider;
        private string NotDecodeBalanceForSend;
        private int SignalQuality;
        private DateTime lastRequaredResetSetTime;
        private bool checkPort;
        private bool apnWasSet;
        private bool modemidWas;
        private bool wasProvider;
        private bool ResetModemTask;
        private bool SmsIsRequired;
        private DateTime lastSmsSendingTime;
        private SignatureConfiguration uConfig;
        private bool UpdateIsRuning;
        private DateTime startUpdate;
        private bool AdvUpdateIsRuning;
        private DateTime startAdvUpdate;
        private readonly string TempDirectory;
        private bool ArchiveUpdateIsRuning;
        private DateTime startArchiveUpdate;
        private readonly string ArchiveDirectory;
        internal bool validatorUpdateIsStarted;
        internal string localFirmwarePath;
        internal bool FirmwareIsLoaded;
        private bool FirmwareDownloadIsRunning;
        private DateTime startFirmwareDownload;
        private bool FirmwareDownloadError;
        private int FirmwareDownloadCount;
        private string FirmwareFileName;
        private bool BdpnUpdateIsRunning;
        private DateTime AddPaymentToSummLastTime;
        private DateTime startTime;
        private Times times = new Times();
        private bool FirstInsertMoneys;
        private Comissions.Commission commission;
        private IList<CustomProviderMF2> customProvidersList;
        private Action<int> intAction;
        internal bool cashReceipt2;
        private int _CurrentPaymentSum;
        private int _CurrentPaymentSumCoin;
        private string _CurrentServiceId;
        private string _CurrentAccountNumber;
        private ChannelFactory<INetNamedPipeServiceSattelite> factory;
        private ServiceHost host;
        private IPhoneBase Phonenumbers;
        private SerializableDictionary<string, string> agentdetailsdictonary;
        private List<string> banproviders;
        private bool TimeSynchronizationResult;
        private long zerocountpayments;
        private long uncomissionpayments;
        internal int MaxPaymentSum;
        private bool slotLotoIsBan;
        internal bool LorraRelIsBan;
        internal readonly string[] CreditDalriBexCity;
        internal readonly string[] CreditProBusinessBankCity;
        internal readonly string[] CreditHomeCreditBankCity;
        private bool SatteliteUpdating;
        internal string DeleteAfter;
        internal NavigationWindow nWin;
        private NavigationService nService;
        private IBaseState _currentPageType;
        private string currentinterface;
        internal bool bAdvertismentTaskFirstRun;
        internal TimerHelperUI tengeTimeHelper;
        private TimerCallback TCBModem;
        private TimerCallback TCBConnectForSending;
        private System.Threading.Timer ModemListenTimer;
        private System.Threading.Timer ServerConnectForSendingTimer;
        private bool ServerConnectForSendingIsRuning;
        private RouterService.ProxyBuilder proxyBuilder;
        private RouterService.ProxyDestroyer proxyDestroyer;
        public RouterService.WebServiceWrapper WebService;
        private int serverconnectcount;
        private bool algorithmWasLoaded;
        private int weatherUnSuccessCounter;
        private DateTime lastWeatherRequest;
        private int paymentBaseCounter;
        private string WaitFormLabel;
        private bool WaitFormColor;
        private int WaitFormProgressBarValue;

        /// <summary>
        /// Count of client approaches for the statistic log, raised by StatisticLog when navigation
        /// leaves a main page. It is kept only in memory, so every run starts it at zero.
        /// </summary>
        private int ClientCounter
        { get; set; }

        /// <summary>
        /// Count of clients who reached the payment page and went back to the main page;
        /// StatisticLog raises it and writes it into the log.
        /// </summary>
        private int ClientGreedyCounter
        { get; set; }

        /// <summary>
        /// Handles each completed navigation load. It updates the idle timestamp and, once,
        /// resolves the navigation service from the current page.
        /// </summary>
        void App_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                // Each completed page load counts as user activity, so the idle time measured from
                // LastAction starts again on every navigation.
                LastAction = DateTime.Now;

                if (CurrentPageType != null)
                {
                    // The service is looked up only while nService is still null. A failed lookup
                    // is swallowed and tried again on the next load, and once it succeeds it is
                    // never refreshed.
                    if (nService == null)
                    {
                        try
                        {
                            // Assumes the current page type also implements IBasePageType. A
                            // failed cast or lookup is caught by the empty catch, so nService
                            // stays null.
                            nService = NavigationService.GetNavigationService(((IBasePageType)CurrentPageType).Dependency);
                        }
                        catch
                        { }                        
                    }
                }
                

            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("private void App_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)");
            }
        }

        /// <summary>
        /// Compares the page before a navigation (PreviewPageType) with the page after it
        /// (CurrentPageType) and writes statistic lines. It does nothing until both are set. The
        /// NorteRia/VELRELIN checks and the Plat checks are independent, so one navigation can log
        /// several lines. For example, going from NorteRia_Main to NorteRia_Pages raises
        /// ClientCounter, writes "approach No. N" without a date, then writes the
        /// provider-selection line.
        /// </summary>
        private void StatisticLog()
        {
            try
            {
                if (PreviewPageType != null && CurrentPageType != null)
                {
                    // A client approach is counted only when navigation leaves a main page for a
                    // non-main page. Moving between the two main page types counts nothing.
                    if (PreviewPageType is NorteRia_Main || PreviewPageType is VELRELIN_Index)
                    {
                        if (!(CurrentPageType is NorteRia_Main || CurrentPageType is VELRELIN_Index))
                        {
                            ClientCounter++;
                            AddLineToStatisticLog2("Подход к терминалу №" + ClientCounter);
                        }
                    }

                    // This check uses VELRELIN_Main, while the approach and return checks use
                    // VELRELIN_Index.
                    if ((CurrentPageType is NorteRia_Main) || (CurrentPageType is VELRELIN_Main))
                        AddLineToStatisticLog("Заход на страницу главного меню");

                    if ((CurrentPageType is NorteRia_Main || CurrentPageType is VELRELIN_Index) &&
                        (PreviewPageType is NorteRia_Main || PreviewPageType is VELRELIN_Main))
                        AddLineToStatisticLog("Вернулись на главную страницу");

                    if ((CurrentPageType is NorteRia_Pages) || (CurrentPageType is VELRELIN_Pages))
                        AddLineToStatisticLog("Заход на страницу выбора провайдера");

                    if ((CurrentPageType is NorteRia_EnterNumber) || (CurrentPageType is NorteRia_MobileEnterNumber) || (CurrentPageType is NorteRia_AdvancedEnterNumber) ||
                        (CurrentPageType is VELRELIN_EnterNumber) || (CurrentPageType is VELRELIN_MobileEnterNumber) || (CurrentPageType is VELRELIN_AdvancedEnterNumber))
                        AddLineToStatisticLog("Заход на страницу ввода номера");

                    if ((CurrentPageType is NorteRia_Validate) || (CurrentPageType is VELRELIN_Validate))
                        AddLineToStatisticLog("Заход на страницу подтверждения ввода номера.(id=" + CurrentServiceId + ", number=" + CurrentAccountNumber + ")");

                    if ((CurrentPageType is NorteRia_EnterSumm) || (CurrentPageType is VELRELIN_EnterSumm))
                        AddLineToStatisticLog("Заход на страницу оплаты");

                    if ((CurrentPageType is NorteRia_PaymentAccept) || (CurrentPageType is VELRELIN_PaymentAccept))
                        AddLineToStatisticLog("Был принят платеж(" + LastPaymentSumm + ")");

                    // Going from the payment page straight back to the main page counts as a
                    // payment that was left unfinished. For example, EnterSumm followed by Main
                    // raises ClientGreedyCounter from 2 to 3 and logs "3".
                    if ((CurrentPageType is NorteRia_Main || CurrentPageType is VELRELIN_Index) && (PreviewPageType is NorteRia_EnterSumm || PreviewPageType is VELRELIN_EnterSumm))
                    {
                        ClientGreedyCounter++;
                        AddLineToStatisticLog("Платеж завершился неудачей!!! Число жадных людей: " + ClientGreedyCounter);
                    }


                    // Same counting for the Plat page set. Here only Plat_Main counts as the main
                    // page.
                    if (PreviewPageType is Plat_Main && !(CurrentPageType is Plat_Main))
                    {
                        ClientCounter++;
                        AddLineToStatisticLog2("Подход к терминалу №" + ClientCounter);
                    }

                    // A return from Plat_PaymentAccept is not logged as a return to the main page.
                    // Only arrivals from other pages are.
                    if (CurrentPageType is Plat_Main && !(PreviewPageType is Plat_Main) && !(PreviewPageType is Plat_PaymentAccept))
                        AddLineToStatisticLog("Вернулись на главную страницу");

                    if ((CurrentPageType is Plat_EnterNumber) || (CurrentPageType is Plat_MobileEnterNumber) || (CurrentPageType is Plat_AdvancedEnterNumber))
                        AddLineToStatisticLog("Заход на страницу ввода номера");

                    if (CurrentPageType is Plat_EnterSumm)
                        AddLineToStatisticLog("Заход на страницу оплаты");

                    if (CurrentPageType is Plat_PaymentAccept)
                        AddLineToStatisticLog("Был принят платеж(" + LastPaymentSumm + ")");

                    if (CurrentPageType is Plat_Main && PreviewPageType is Plat_EnterSumm)
                    {
                        ClientGreedyCounter++;
                        AddLineToStatisticLog("Платеж завершился неудачей!!! Число жадных людей: " + ClientGreedyCounter);
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("private void StatisticLog()");
            }
        }

        /// <summary>
        /// Writes one dated line to the statistic log through the delegate's BeginInvoke, so the
        /// calling navigation code does not wait for the file write. No EndInvoke is called, so
        /// nothing from the write reaches the caller.
        /// </summary>
        private void AddLineToStatisticLog(string line)
        {
            try
            {
                pelranix.MyEventHandlerStringArg logging = new pelranix.MyEventHandlerStringArg(pelranix.Logs.AddToStaticLog);
                logging.BeginInvoke(line, null, null);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Same as AddLineToStatisticLog, but it goes through AddToStaticLogWithoutDate. Only the
        /// client-approach lines use it.
        /// </summary>
        private void AddLineToStatisticLog2(string line)
        {
            try
            {
                pelranix.MyEventHandlerStringArg logging = new pelranix.MyEventHandlerStringArg(pelranix.Logs.AddToStaticLogWithoutDate);
                logging.BeginInvoke(line, null, null);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Any failure while restoring windows is ignored, so exit handling always finishes.
        /// </summary>
        void App_Exit(object sender, ExitEventArgs e)
        {
            try //Разворачиваем скрытые окна
            {
                WindowsTweaker.ShowAll(); //Возвращаем показ всех окон в системе
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Вызывается, когда произошло не фатальное исключение
        /// </summary>
        /// <param name="e"></param>
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Appends a block for a non-fatal UI-thread exception to Logs\Error.txt under the
            // application base directory. The file is created on first use. Any failure while
            // writing is swallowed.
            try
            {
                FileInfo testFile = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\Error.txt");
                TextWriter tw;
                string message = string.Format("Exception: StackTrace: {0}", e.Exception.StackTrace);
                string message1 = string.Format("TargetSite: {0}", e.Exception.TargetSite);
                string message2 = string.Format("Message: {0}", e.Exception.Message);
                string message3 = string.Format("InnerException: {0}", e.Exception.InnerException);
                string message5 = string.Format("DateTime: {0}", DateTime.Now.ToString());



                if (testFile.Exists)
                {
                    tw = testFile.AppendText();
                }
                else
                {
                    tw = testFile.CreateText();
                }

                tw.WriteLine("Не фатальное исключение");
                tw.WriteLine(message);
                tw.WriteLine(message1);
                tw.WriteLine(message2);
                tw.WriteLine(message3);
                tw.WriteLine(message5);
                tw.WriteLine(Environment.NewLine);
                tw.Close();
            }
            catch (Exception)
            { }

            // Set outside the try, so the exception counts as handled and the application keeps
            // running even if the log write failed.
            e.Handled = true; //обработали исключение
        }
        /// <summary>
        /// Вызывается, когда произошло фатальное исключение                
        /// </summary>
        /// <param name="e"></param>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Writes the same block as the non-fatal handler, with a crash header, to the same
            // Error.txt. After that it calls CloseNamedPipe outside the try, so the pipe close is
            // attempted whether or not the log write worked.
            Exception ex = (Exception)e.ExceptionObject;
            try
            {
                FileInfo testFile = new FileInfo(AppDomain.CurrentDomain.BaseDirectory + "\\Logs\\Error.txt");
                TextWriter tw;
                string message = string.Format("Exception: StackTrace: {0}", ex.StackTrace);
                string message1 = string.Format("TargetSite: {0}", ex.TargetSite);
                string message2 = string.Format("Message: {0}", ex.Message);
                string message3 = string.Format("InnerException: {0}", ex.InnerException);
                string message4 = string.Format("DateTime: {0}", DateTime.Now.ToString());

                if (testFile.Exists)
                {
                    tw = testFile.AppendText();
                }
                else
                {
                    tw = testFile.CreateText();
                }

                tw.WriteLine("Фатальное исключение! Crash программы!");
                tw.WriteLine(message);
                tw.WriteLine(message1);
                tw.WriteLine(message2);
                tw.WriteLine(message3);
                tw.WriteLine(message4);
                tw.WriteLine(Environment.NewLine);
                tw.Close();
            }
            catch (Exception)
            { }

            //Пытаемся закрыть именованый канал
            CloseNamedPipe();
        }     

        /// <summary>
        /// Filled elsewhere in the class (the setter is private) and handed to the service window
        /// in App_onStacker.
        /// </summary>
        public Dictionary<string, string> PortsDict
        { get; private set; }

        /// <summary>
        /// Exact, case-sensitive match on whole arguments. For example, {"prtwin"} gives true,
        /// while {"PRTWIN"} or {"prtwin2"} gives false.
        /// </summary>
        bool IsPrtWinExists(string[] args)
        {
            if (args.Contains("prtwin") || args.Contains("winepson"))
                return true;
            return false;
        }

        /// <summary>
        /// Sets up PinPad input by clientsettings.PinPad: 0 does nothing, 1 uses key-up events of
        /// nWin, 2 uses a serial PinPadKeyboard. For any non-zero value the optional key map is
        /// loaded first. Values other than 1 and 2 load only the map. Errors are logged and not
        /// rethrown.
        /// </summary>
        void AddPinPad()
        {
            try
            {
                if (clientsettings.PinPad != 0)
                {
                    string xmlpath = Environment.CurrentDirectory + "\\config\\PinPadSettings.xml";
                    if (File.Exists(xmlpath))
                    {
                        try
                        {
                            TextReader textReader = null;
                            try
                            {
                                XmlSerializer deserializer = new XmlSerializer(typeof(SerializableDictionary<int, string>));
                                textReader = new StreamReader(xmlpath);
                                // If deserialization fails, the empty catch leaves
                                // pinPadHandleDictionary as it was. The reader is still closed in
                                // finally.
                                pinPadHandleDictionary = (SerializableDictionary<int, string>)deserializer.Deserialize(textReader);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (textReader != null)
                                {
                                    textReader.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog(ex);
                            Logs.AddToProgrammerLog("AddPinPad(). Ошибка распарсивания файла");
                        }
                    }

                    // Mode 1 sets status 71 without any port check and attaches nWin_KeyUp, so
                    // nWin must already exist. Calling this twice attaches the handler twice, and
                    // each key is then handled twice.
                    if (clientsettings.PinPad == 1)
                    {
                        Logs.AddMessageToLog("Задано использование PinPad клавиатуры без шифрования");
                        TerminalStatus.AddStatus(71);

                        nWin.KeyUp += new System.Windows.Input.KeyEventHandler(nWin_KeyUp);                        
                    }

                    // Mode 2 opens the keyboard only if its configured port exists. Status 71 or
                    // 72 reflects that check, and on failure no keyboard object is made.
                    if (clientsettings.PinPad == 2)
                    {

                        Logs.AddMessageToLog("Задано использование PinPad клавиатуры с шифрованием");


                        Logs.AddMessageToLog("Порт PinPad клавиатуры: " + clientsettings.PinPadPort);

                        if (PinPadKeyboard.PortIsExists(clientsettings.PinPadPort))
                        {
                            Logs.AddMessageToLog("Проверка порта PinPad клавиатуры: успешно");

                            TerminalStatus.AddStatus(71); // лампочка PinPad(Внутрипроцессор) становится зеленой
                            PinPadKbrd = new PinPadKeyboard(clientsettings.PinPadPort);
                            PinPadKbrd.Activate();
                            PinPadKbrd.onDataReceived += new Action<int>(PinPadKbrd_onDataReceived);
                        }
                        else
                        {
                            Logs.AddMessageToLog("Проверка порта PinPad клавиатуры: ошибка");
                            Logs.AddMessageToLog("Использование PinPad клавиатуры невозможно");
                            TerminalStatus.AddStatus(72); // лампочка PinPad(Внутрипроцессор) становится красной                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddMessageToLog("Ошибка при AddPinPad()");
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Turns a raw code from the serial keyboard into a PinPadKeys value. A code found in the
        /// loaded map goes through GetKey3 with its mapped string; any other code goes through
        /// GetKey.
        /// </summary>
        void PinPadKbrd_onDataReceived(int obj)
        {
            PinPadKeys key = (PinPadKeys)0;
            if (pinPadHandleDictionary != null && pinPadHandleDictionary.ContainsKey(obj))
            {
                key = PinPadKeysConverter.GetKey3(pinPadHandleDictionary[obj]);
            }
            else
            {
                key = PinPadKeysConverter.GetKey(obj);                
            }
            PinPadKeyPress(key);
        }

        /// <summary>
        /// Same as the serial path, but the code is the numeric value of the WPF Key enum, and
        /// unmapped keys go through GetKey2 instead of GetKey.
        /// </summary>
        void nWin_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            PinPadKeys key = (PinPadKeys)0;
            if (pinPadHandleDictionary != null && pinPadHandleDictionary.ContainsKey((int)e.Key))
            {
                key = PinPadKeysConverter.GetKey3(pinPadHandleDictionary[(int)e.Key]);
            }
            else
            {
                key = PinPadKeysConverter.GetKey2((int)e.Key);
            }
            PinPadKeyPress(key);
        }

        void PinPadKeyPress(PinPadKeys key)
        {
            try
            {
                // Key value 0 means no mapping, so unknown codes are dropped here. Keys are sent
                // on only with the PinPad theme: to the service window while it is open,
                // otherwise to the current page if that page takes PinPad input.
                if (((int)key) != 0)
                {
                    if (UIDataLayerManager.CurrentTheme == pelranix.Theme.PinPad)
                    {
                        if (windows.MainWindow.isMainFormShow)
                        {
                            if (windows.MainWindowHelper.mainWindow != null)
                            {
                                windows.MainWindowHelper.mainWindow.PinPadKeyDown(key);
                            }
                        }
                        else
                        {
                            // A null CurrentPageType makes this throw. The catch below then logs
                            // the message and the key is dropped.
                            IPinPadPage pinPadPage = CurrentPageType.GetPage() as IPinPadPage;
                            if (pinPadPage != null)
                            {
                                pinPadPage.PinPadKeyDown(key);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("APpp.Devices.PinPadKeyPressException: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds status 25 only when it is not set yet, so repeated events do not add it twice.
        /// Errors are ignored.
        /// </summary>
        private void App_onDropCassete()
        {
            try
            {
                if (!pelranix.TerminalStatus.InStatus(25))
                    pelranix.TerminalStatus.AddStatus(25);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opposite of App_onDropCassete: clears status 25 only when it is set.
        /// </summary>
        private void App_onUnDropCassete()
        {
            try
            {
                if (pelranix.TerminalStatus.InStatus(25))
                    pelranix.TerminalStatus.ClearStatus(25);
            }
            catch
            {
            }
        }

       
        /// <summary>
        /// Maps one printer status to terminal codes. Each of 13 (not mounted), 11 (low paper) and
        /// 12 (no paper) is set when it matches and cleared otherwise, so at most one of them
        /// remains. For example, NO_PAPER sets 12 and clears 13 and 11. If fiscal operation is on
        /// and printer troubles are not ignored, it also adds 82. A later NORMAL clears 12 and 82
        /// and resets HasPrinterTroubles.
        /// </summary>
        private void OnPrinterStateChange(object sender, EventArgs e)
        {

            try
            {

                devices.EventArgsPrinter eventArg = (devices.EventArgsPrinter)e;

                if (eventArg.Status == devices.PrinterStatus.STATUS_NOT_MOUNT)
                {
                    pelranix.TerminalStatus.AddStatus(13);
                    pelranix.ProviderTroublesManager.Instance.HasPrinterTroubles = true;

                    // Status 82 is added only under both conditions, but only a NORMAL event
                    // clears it, whatever the settings are.
                    if (DoFiscalOperation)
                        if (!this.clientsettings.IsWorkPrintTroubles)
                        {
                            pelranix.TerminalStatus.AddStatus(82); //Лампочка принтера - красным с миганием (если не задана игнорировать проблемы принтера)
                            Logs.AddToProgrammerLog("Printer.NotMount: AddStatus(82)");
                        }
                }
                else
                    pelranix.TerminalStatus.ClearStatus(13);

                if (eventArg.Status == devices.PrinterStatus.STATUS_LOW_PAPER)
                {
                    pelranix.TerminalStatus.AddStatus(11);
                    pelranix.ProviderTroublesManager.Instance.HasPrinterTroubles = true;

                    if (DoFiscalOperation)
                        if (!this.clientsettings.IsWorkPrintTroubles)
                        {
                            pelranix.TerminalStatus.AddStatus(82); //Лампочка принтера - красным с миганием (если не задана игнорировать проблемы принтера)
                            Logs.AddToProgrammerLog("Printer.NotPaper: AddStatus(82)");
                        }
                }
                else
                    pelranix.TerminalStatus.ClearStatus(11);

                if (eventArg.Status == devices.PrinterStatus.STATUS_NO_PAPER)
                {
                    pelranix.TerminalStatus.AddStatus(12);
                    pelranix.ProviderTroublesManager.Instance.HasPrinterTroubles = true;

                    if (DoFiscalOperation)
                        if (!this.clientsettings.IsWorkPrintTroubles)
                        {
                            pelranix.TerminalStatus.AddStatus(82); //Лампочка принтера - красным с миганием (если не задана игнорировать проблемы принтера)
                            Logs.AddToProgrammerLog("Printer.PaperJam: AddStatus(82)");
                        }
                }
                else
                    pelranix.TerminalStatus.ClearStatus(12);

                // HasPrinterTroubles goes back to false only here. A status that matches none of
                // the four checks leaves 82 and the trouble flag unchanged.
                if (eventArg.Status == devices.PrinterStatus.STATUS_NORMAL)
                {
                    if (pelranix.TerminalStatus.InStatus(82))//Если выставлен статус 
                        pelranix.TerminalStatus.ClearStatus(82); //Убираем это сообщение
                    pelranix.ProviderTroublesManager.Instance.HasPrinterTroubles = false;
                }
            }
            catch
            {
                Logs.AddToProgrammerLog("Ошибка при установке статуса терминала");
            }
        }


        /// <summary>
        /// Reduced printer handler that updates only codes 13, 11 and 12. It never touches 82 or
        /// HasPrinterTroubles. An event args object that is not an EventArgsPrinter fails the cast
        /// and is only logged.
        /// </summary>
        private void OnPrinterStateChange_Alternative(object sender, EventArgs e)
        {
            try
            {
                devices.EventArgsPrinter eventArg = (devices.EventArgsPrinter)e;

                if (eventArg.Status == devices.PrinterStatus.STATUS_NOT_MOUNT)
                    pelranix.TerminalStatus.AddStatus(13);
                else
                    pelranix.TerminalStatus.ClearStatus(13);

                if (eventArg.Status == devices.PrinterStatus.STATUS_LOW_PAPER)
                    pelranix.TerminalStatus.AddStatus(11);
                else
                    pelranix.TerminalStatus.ClearStatus(11);

                if (eventArg.Status == devices.PrinterStatus.STATUS_NO_PAPER)
                    pelranix.TerminalStatus.AddStatus(12);
                else
                    pelranix.TerminalStatus.ClearStatus(12);
            }
            catch
            {
                Logs.AddToProgrammerLog("Ошибка при установке статуса терминала #2");
            }
        }

       

        /// <summary>
        /// Handles fiscal register events in priority order: shift overflow sets status 81, an open
        /// receipt is cancelled, and otherwise a non-zero error code is logged with the register
        /// mode. Status 81 is never cleared here.
        /// </summary>
        private void OnFiscalStateChange(object sender, EventArgs e)
        {
            try
            {
                devices.EventArgsFiscal eventArg = (devices.EventArgsFiscal)e;
                if (eventArg.Status == FiscalStatus.SHIFT_OVERFLOW)
                {
                    pelranix.TerminalStatus.AddStatus(81); //Смена превысила 24 часа
                    Logs.AddMessageToLog("Смена ККМ превысила 24 часа");
                    Logs.AddToProgrammerLog("Смена ККМ превысила 24 часа");
                }
                else if (eventArg.Status == FiscalStatus.CHECK_OVERFLOW)
                {
                    Logs.AddMessageToLog("в ККМ обнаружен не закрытый чек продажи");
                    Logs.AddToProgrammerLog("в ККМ обнаружен не закрытый чек продажи");
                    try
                    {
                        // Tries to cancel the receipt left open. When that fails, LastErrorByte
                        // from the register is written to the programmer log.
                        if (FiscalPrinterForMainForm.CancelCheck())
                        {
                            Logs.AddMessageToLog("Предыдущий чек успешно отменен");
                            Logs.AddToProgrammerLog("Предыдущий чек успешно отменен");
                        }
                        else
                        {
                            Logs.AddMessageToLog("Предыдущий чек отменить не удалось");
                            Logs.AddToProgrammerLog(string.Format("Предыдущий чек отменить не удалось. Ошибка {0}", FiscalPrinterForMainForm.LastErrorByte));
                        }
                    }
                    catch
                    {
                        Logs.AddToProgrammerLog("Ошибка при отмене предыдущего чека");
                    }
                }
                else if (eventArg.ErrorCode != 0)
                {
                    // Reached only when the status is neither overflow case. A zero ErrorCode logs
                    // nothing.
                    Logs.AddMessageToLog(eventArg.ErrorMessage + "; " + eventArg.ErrorCode);

                    Logs.AddToProgrammerLog(eventArg.ErrorMessage + "; " + eventArg.ErrorCode);
                    if (FiscalPrinterForMainForm != null)
                        Logs.AddMessageToLog(string.Format("Режим ККМ: {0}.{1}", FiscalPrinterForMainForm.FiscalMode.Hi, FiscalPrinterForMainForm.FiscalMode.Lo));
                }



            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Ошибка при установке фискального статуса терминала");
                // After logging, the exception is thrown on to the code that raised the fiscal
                // event, unlike the other device handlers here, which swallow errors.
                throw ex;
            }
        }

        /// <summary>
        /// Reads config\kpport.xml into a KPPortName. It returns null when the file is missing or
        /// does not deserialize, so callers must handle null.
        /// </summary>
        windows.KPPortName GetKPPortName()
        {
            windows.KPPortName kpportname = null;
            if (File.Exists(Environment.CurrentDirectory + "\\config\\kpport.xml"))
            {
                XmlReader reader = null;
                try
                {
                    reader = new XmlTextReader(Environment.CurrentDirectory + "\\config\\kpport.xml");
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(windows.KPPortName));
                    kpportname = (windows.KPPortName)ser.Deserialize(reader);
                }
                catch
                { }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
            }
            return kpportname;
        }

        /// <summary>
        /// Sets MustStop on the wallet first, then calls Return and DesActivate on it. A null
        /// Wallet does nothing, and any exception is logged and not rethrown.
        /// </summary>
        internal void DesactivateValidator()
        {
            try
            {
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
        /// Sets status 22 when a jammed bill is seen, and only if 22 is not already set. The status
        /// is never cleared here. A CashCodeSM is judged by the current status of this event alone.
        /// </summary>
        private void OnValidatorStateChange(object sender, EventArgs e)
        {
            try
            {
                if (Wallet != null)
                {
                    if (Wallet is CashCodeSM)
                    {
                        EventArgsValidator eventArg = e as EventArgsValidator;
                        //Замятие купюры
                        if (eventArg != null && eventArg.CurrentStatus == ValidatorState.BILL_STUCK && !TerminalStatus.InStatus(22))
                        {
                            Logs.AddMessageToLog("Купюроприемник: Замятие купюры");
                            TerminalStatus.AddStatus(22);
                        }
                    }
                    else
                    {
                        //Замятие купюры
                        try
                        {
                            // For other wallets, the check runs before this event's states are
                            // stored. A jam reported in one event is therefore seen on the next
                            // event, or when it is still the previous state.
                            if (currentState == ValidatorState.BILL_STUCK || previousState == ValidatorState.BILL_STUCK)
                            {
                                if (!pelranix.TerminalStatus.InStatus(22))
                                {
                                    Logs.AddMessageToLog("Купюроприемник: Замятие купюры");
                                    TerminalStatus.AddStatus(22);
                                }
                            }
                        }
                        catch { Logs.AddToProgrammerLog("ddddd"); }
                        // Event args of another type leave the stored states unchanged.
                        if (e is EventArgsValidator)
                        {
                            EventArgsValidator args = (EventArgsValidator)e;
                            currentState = args.CurrentStatus;
                            previousState = args.PreviousStatus;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("private void OnValidatorStateChange(object sender, EventArgs e)");
                Logs.AddToExceptionLog(ex);
            }
        }


        /// <summary>
        /// Runs when the bill stacker is removed. It can auto-collect the validator, then shows the
        /// service window on the UI thread and acts on the flags that window leaves in static
        /// fields of windows.MainWindow.
        /// </summary>
        private void App_onStacker()
        {
            try
            {
                Logs.AddMessageToLog("Снят стэкер купюроприемника!");

                try
                {
                    // Auto-collection failures are logged and do not stop the service window from
                    // opening.
                    if (clientsettings.AutoCashOut == true)
                        MakeValidatorEncashment();
                }
                catch (Exception ex)
                {
                    Logs.AddToProgrammerLog("Ошибка при автоинкассации");
                    Logs.AddToExceptionLog(ex);
                }

                // On the UI thread the window is built directly. From any other thread it is built
                // through Dispatcher.Invoke, which waits until the UI thread has run it.
                if (this.Dispatcher.CheckAccess())
                {
                    PersonData.Data.Terminal_id.ToString();

                    // A topmost navigation window would stay above any normal window, so Topmost
                    // is cleared before the service window is built.
                    nWin.Topmost = false;

                    windows.MainWindowHelper.mainWindow = new windows.MainWindow(EncashmentDal, AgentDetailsDictionary, WalletForMainForm, PrinterForMainForm, DispenserForMainForm, SignalQuality, proxyBuilder.Adress, clientsettings, EncashmentCoinDal, MoneyDispenseDAL, WatchDogForMainForm, CoinSolve, App.CurrentCountry, PortsDict);

                    // The flags below are static and are read right after the window is built. The
                    // close flag wins: the Sattelite process is killed and the application is
                    // disposed.
                    if (windows.MainWindow.isClosedButtonPressed == true)
                    {
                        //Убиваем процесс Sattelite
                        KillSattelite();
                        this.Dispose();
                        return;
                    }

                    // The file is deleted only after the operator confirms, and the client
                    // restarts. If the delete or restart throws, the error is swallowed and the
                    // next flag is still checked.
                    if (windows.MainWindow.isDeleteRestartButtonPressed)
                    {
                        System.Windows.Forms.DialogResult dlgres =
                        System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл конфигурации и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (dlgres == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                File.Delete("config\\person.dat");
                                ReStartClient();
                                return;
                            }
                            catch
                            { }
                        }
                    }

                    if (windows.MainWindow.isDeleteConnectionButtonPressed)
                    {
                        System.Windows.Forms.DialogResult dlgres =
                            System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл настроек интернета и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (dlgres == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                File.Delete("config\\InternetSettings.xml");
                                ReStartClient();
                                return;
                            }
                            catch
                            { }
                        }
                    }

                    // The new collection files and task 1020 are made when the collection is confirmed.
                    // The flag is reset after that so the next stacker removal does not repeat it.
                    if (windows.MainWindow.isPersonDataCheched)
                    {
                        try
                        {
                            CreateNewIncassation();
                            CreateNewIncassationCoin();
                            TerminalTask.AddTask(1020);
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog(ex);
                            Logs.AddToProgrammerLog("Ошибка во время создания нового файла инкасации");
                        }

                        windows.MainWindow.isPersonDataCheched = false;
                    }
                }
                else
                {
                    // Unlike the UI-thread branch, no new window is built here when one is already
                    // set. The flag checks after this still run on the calling thread.
                    Dispatcher.Invoke(new ThreadStart(() =>
                    {
                        nWin.Topmost = false;

                        if (windows.MainWindowHelper.mainWindow != null)
                            return;

                        windows.MainWindowHelper.mainWindow = new windows.MainWindow(EncashmentDal, AgentDetailsDictionary, WalletForMainForm, PrinterForMainForm, DispenserForMainForm, SignalQuality, proxyBuilder.Adress, clientsettings, EncashmentCoinDal, MoneyDispenseDAL, WatchDogForMainForm, CoinSolve, App.CurrentCountry, PortsDict);
                    }));

                    // Same flag handling as the UI-thread branch. The confirmation boxes here are
                    // shown from the calling thread, not through the dispatcher.
                    if (windows.MainWindow.isClosedButtonPressed == true)
                    {
                        //Убиваем процесс Sattelite
                        KillSattelite();
                        this.Dispose();
                        return;
                    }

                    if (windows.MainWindow.isDeleteRestartButtonPressed)
                    {
                        System.Windows.Forms.DialogResult dlgres =
                        System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл конфигурации и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (dlgres == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                File.Delete("config\\person.dat");
                                ReStartClient();
                                return;
                            }
                            catch
                            { }
                        }
                    }

                    if (windows.MainWindow.isDeleteConnectionButtonPressed)
                    {
                        System.Windows.Forms.DialogResult dlgres =
                            System.Windows.Forms.MessageBox.Show("Вы действительно хотите удалить файл настроек интернета и перезапустить программу?", "Внимание", System.Windows.Forms.MessageBoxButtons.OKCancel);
                        if (dlgres == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                File.Delete("config\\InternetSettings.xml");
                                ReStartClient();
                                return;
                            }
                            catch
                            { }
                        }
                    }

                    if (windows.MainWindow.isPersonDataCheched)
                    {
                        try
                        {
                            CreateNewIncassation();
                            CreateNewIncassationCoin();
                            TerminalTask.AddTask(1020);
                        }
                        catch (Exception ex)
                        {
                            Logs.AddToExceptionLog(ex);
                            Logs.AddToProgrammerLog("Ошибка во время создания нового файла инкасации");
                        }

                        windows.MainWindow.isPersonDataCheched = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
                Logs.AddToProgrammerLog("App_onStacker()");
            }
        }
    }
}

/*
 * Sets up and tears down the terminal's hardware, plus a few app-level helpers. ConstructorBody
 * runs the startup stages in order. Find_Devices fills the shared device fields (Wallet, Printer,
 * CoinSolve, Hopper, Dispenser, WatchDog), either from a saved binding or by probing free serial
 * ports; each hit goes through TryCreate into PortsDict and through a Set method that also records
 * its display name. Subscribe_Events attaches handlers only to fields that are non-null when it
 * runs, and Dispose reverses the setup by stopping money intake, disposing every device and
 * shutting the application down on the dispatcher thread. Smaller helpers switch the display on a
 * schedule and load or save the banned-provider list as XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using System.ServiceModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Windows.Controls;
using MusicTerminal;
using System.Windows.Interop;
using System.Security.Principal;
using System.Management;
using System.Management.Instrumentation;

namespace Integrator
{
    public partial class App : System.Windows.Application, IDisposable
    {
    #region Свойства
        public string CurrentServerForMainForm
        {
            get
            {
                // Returns the address held by proxyBuilder as is, with no check or copy made here.
                return proxyBuilder.Adress;
            }
        }
    #endregion

    #region Методы для работы с экраном
        /// <summary> Метод для выключения/включения дисплея по расписанию </summary>
        /// <param name="mode">Операция, с экраном</param>
        private void Turn(pelranix.ServiceFunctions.DispalyMode mode)
        {
            // Stays IntPtr.Zero unless a branch reads the window handle; modes other than Shutdown
            // and Auto fall through the switch and change nothing.
            IntPtr handle = IntPtr.Zero;
            //3. Логика, выключение/включение
            switch (mode)
            {
                case pelranix.ServiceFunctions.DispalyMode.Shutdown:
                    {
                        // Status 60 serves as the flag that this method turned the display off.
                        // Turning off happens only when the flag is absent, so repeated scheduled
                        // calls neither resend the command nor log twice.
                        if (!pelranix.TerminalStatus.InStatus(60))
                        {
                            // The interop handle is read through the dispatcher because the window
                            // belongs to the UI thread; Invoke is synchronous, so handle is set
                            // before the next line uses it.
                            this.Dispatcher.Invoke(() => { handle = new WindowInteropHelper(nWin).Handle; });
                            pelranix.ServiceFunctions.SetDisplayMode(handle, pelranix.ServiceFunctions.DispalyMode.Shutdown);
                            pelranix.Logs.AddMessageToLog("Монитор терминала выключен по расписанию");
                            // Set after the command so the Auto branch knows a matching turn-on is
                            // owed.
                            pelranix.TerminalStatus.AddStatus(60);
                        }
                        break;
                    }
                case pelranix.ServiceFunctions.DispalyMode.Auto:
                    {
                        // Only a display this method turned off (flag 60 present) is turned back
                        // on; otherwise the call does nothing.
                        if (pelranix.TerminalStatus.InStatus(60))
                        {
                            this.Dispatcher.Invoke(() => { handle = new WindowInteropHelper(nWin).Handle; });
                            pelranix.ServiceFunctions.SetDisplayMode(handle, pelranix.ServiceFunctions.DispalyMode.Auto);
                            pelranix.Logs.AddMessageToLog("Монитор терминала включен по расписанию");
                            // Clearing the flag re-arms the Shutdown branch for the next scheduled
                            // turn-off.
                            pelranix.TerminalStatus.ClearStatus(60);
                        }
                        break;
                    }
            }
        }
    #endregion

    #region Методы для работы с заблокированными провайдерами
        /// <summary>
        /// Загрузка списка заблокированных провайдеров
        /// </summary>
        private void loadBanProviders()
        {
            // Declared outside try so finally can close the reader even when deserialization
            // throws.
            TextReader tr = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                // Читаем список заблокированных провайдеров
                tr = new StreamReader(Environment.CurrentDirectory + "\\config\\banproviders.xml");

                // Replaces the whole list; if the file is missing or unreadable the exception is
                // swallowed and banproviders keeps whatever value it had before the call.
                this.banproviders = (List<string>)serializer.Deserialize(tr);
            }
            catch
            {

            }
            finally
            {
                // tr is still null when the StreamReader constructor itself threw, for example on
                // a missing file.
                if (tr != null)
                    tr.Close();
            }
        }

        /// <summary>
        /// Сохранение списка заблокированных провайдеров
        /// </summary>
        private void saveBanProviders()
        {
            // Same pattern as loadBanProviders: the writer is closed in finally and write errors
            // are swallowed, so the caller gets no sign of failure.
            TextWriter tr = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                // Сохраняем список заблокированных провайдеров
                tr = new StreamWriter(Environment.CurrentDirectory + "\\config\\banproviders.xml");

                // Writes to the same config\banproviders.xml that loadBanProviders reads, resolved
                // against the process's current directory.
                serializer.Serialize(tr, this.banproviders);
            }
            catch
            {
            }
            finally
            {
                if (tr != null)
                    tr.Close();
            }
        }
    #endregion


        // Вынесенное в отдельный метод содержимое конструктора приложения
        private void ConstructorBody()
        {
            // WaitFormProgressBarValue - значение в прогресс баре на форме ожидания
            WaitFormProgressBarValue = 20;
            //Создание обьектов
            Inicilize_Objects();
            // 40 is reported once object creation has returned; the progress values only feed the
            // wait form.
            WaitFormProgressBarValue = 40;
            //В новых потоках загружаем:
            // - защиту
            // - рекламу 
            // - купюры
            Create_Threads();
            // Set after Create_Threads returns and then replaced by 70 with no work in between.
            WaitFormProgressBarValue = 50;
            //На основном потоке
            WaitFormProgressBarValue = 70;
            // - Драйвера всех устройств
            Find_Devices();
            // Device discovery runs on the calling thread, so the wait form holds at 70 for as
            // long as the serial probing takes; the pipe host and the link interface start only
            // after devices are known.
            WaitFormProgressBarValue = 90;
            //Именнованые пайпы для общения с приложеним с касс
            HostNetNamedPipe();
            //Запуск интерфейса связи
            StartSattelite();
        }
    #region Устройства
        /// <summary>
        /// Поиск устройств терминала. При жесткой привязке (HardSetDevices) устройства создаются по
        /// привязке из config\HDB.dat (модель и порт); иначе свободные COM-порты (без портов модема и
        /// PinPad) опрашиваются драйверами по очереди: купюроприемник, монетоприемник, хоппер,
        /// диспенсер, принтер. Модем находит ModemListenerMethod2 по настройкам интернета, PinPad -
        /// AddPinPad по своему порту.
        /// </summary>
        private void Find_Devices()
        {
            // A fresh dictionary on each call, so PortsDict lists only what this search found; it
            // is created before the NoDevice return so it is never left null.
            PortsDict = new Dictionary<string, string>();
            // With NoDevice set the method returns before the watchdog setup and before the
            // *_Is_Find flags and statuses are updated, so those keep their earlier values.
            if (clientsettings.NoDevice)
            {
                pelranix.Logs.AddMessageToLog("Задана работа без устройств");
                return;
            }

            // Принтер Windows (ключи запуска prtwin / winepson) заменяет принтер на COM-порту.
            if (IsPrtWinExists(args))
            {
                // A failing Windows printer is only logged; the failed attempt does not set
                // Printer, so the serial search below can still pick a printer.
                try
                {
                    // The winepson key selects one Windows printer driver; any other start key
                    // that IsPrtWinExists accepts gets the other driver, built with
                    // CurrentCountry.
                    if (args.Contains("winepson"))
                        SetPrinter(new devices.WinPriterEpson(), "WinEpson");
                    else
                        SetPrinter(new devices.WinPrinterBixolon(CurrentCountry), "WinPrinter");
                }
                catch (Exception ex)
                {
                    pelranix.Logs.AddToProgrammerLog("Принтер Windows не создан");
                    pelranix.Logs.AddToExceptionLog(ex);
                }
            }

            try
            {
                // The hard binding is used only when the setting is on and the manager reports
                // ready; otherwise auto-detection runs, so a binding that is not ready silently
                // falls back to probing.
                if (clientsettings.HardSetDevices && devices.HardBinding.HardBindingManager.IsReady)
                {
                    pelranix.Logs.AddMessageToLog("Устройства по жесткой привязке");
                    BindDevices(devices.HardBinding.HardBindingManager.Model);
                }
                else
                {
                    pelranix.Logs.AddMessageToLog("Автоопределение устройств");
                    SearchDevices();
                }
            }
            catch (Exception ex)
            {
                // An exception escaping BindDevices or SearchDevices ends discovery early, but
                // devices already set stay in place and the flags below still reflect them.
                pelranix.Logs.AddToProgrammerLog("Find_Devices()");
                pelranix.Logs.AddToExceptionLog(ex);
            }

            // WatchDog may already be set by a hard-bound entry, in which case no second watchdog
            // is created here.
            if (clientsettings.WatchDog && WatchDog == null)
            {
                try
                {
                    WatchDog = new devices.WatchDogs.Rodos3();
                }
                catch (Exception ex)
                {
                    pelranix.Logs.AddToProgrammerLog("Сторожевой таймер Rodos3 не найден");
                    pelranix.Logs.AddToExceptionLog(ex);
                }
            }
            if (WatchDog != null)
            {
                try
                {
                    WatchDog.Start();
                    // The watchdog loop runs on its own background thread so it does not keep the
                    // process alive at exit; Start is called before the loop thread begins.
                    WatchDogThread = new System.Threading.Thread(WatchDog.WorkCircle);
                    WatchDogThread.IsBackground = true;
                    WatchDogThread.Start();
                }
                catch (Exception ex)
                {
                    pelranix.Logs.AddToExceptionLog(ex);
                }
            }

            // The flags are taken from the device fields only after every discovery path has
            // finished.
            Validator_Is_Find = Wallet != null;
            Printer_Is_Find = Printer != null;
            CoinSolve_Is_Find = CoinSolve != null;
            Dispenser_Is_Find = Dispenser != null;

            if (Validator_Is_Find)
            {
                pelranix.TerminalStatus.ClearStatus(pelranix.TerminalStatuses.walletIsNotFound);
                pelranix.Logs.AddMessageToLog("Купюроприемник: " + validator_name);
            }
            else
            {
                pelranix.TerminalStatus.AddStatus(pelranix.TerminalStatuses.walletIsNotFound);
                pelranix.Logs.AddMessageToLog("Купюроприемник не найден");
            }
            if (Printer_Is_Find)
            {
                pelranix.TerminalStatus.ClearStatus(pelranix.TerminalStatuses.printerIsNotFound);
                pelranix.Logs.AddMessageToLog("Принтер: " + printer_name);
                // Fiscal setup depends on the printer type: an IOnlineFiscal54 printer goes
                // through InitFiscalOnline54FZ, otherwise FiscalPrinterForMainForm is initialised
                // if present. Subscribe_Events picks the status handler by the same test.
                if (Printer is devices.IOnlineFiscal54)
                    InitFiscalOnline54FZ();
                else if (FiscalPrinterForMainForm != null)
                    FiscalPrinterForMainForm.Init(false);
            }
            else
            {
                pelranix.TerminalStatus.AddStatus(pelranix.TerminalStatuses.printerIsNotFound);
                pelranix.Logs.AddMessageToLog("Принтер не найден");
            }
            // The coin acceptor and dispenser have no not-found status; they are only logged when
            // present.
            if (CoinSolve_Is_Find)
                pelranix.Logs.AddMessageToLog("Монетоприемник: " + coinsolve_name);
            if (Dispenser_Is_Find)
                pelranix.Logs.AddMessageToLog("Диспенсер: " + dispenser_name);
        }

        /// <summary>Устройства по сохраненной привязке</summary>
        private void BindDevices(devices.HardBinding.HardBindingModel model)
        {
            // Each device is created on its own through TryCreate, so a driver that throws is
            // logged and the rest are still created; a null entry or a None model skips that
            // device.
            if (model.Validator != null && model.Validator.Model != devices.HardBinding.ValidatorModel.None)
                TryCreate("Validator", model.Validator.PortName, () => SetWallet(CreateWallet(model.Validator.Model, model.Validator.PortName, model.Validator.Settings), model.Validator.Model.ToString()));
            // The Printer == null test keeps a Windows printer chosen earlier in Find_Devices from
            // being replaced by the bound serial printer.
            if (Printer == null && model.Printer != null && model.Printer.Model != devices.HardBinding.PrinterModel.None)
                TryCreate("Printer", model.Printer.PortName, () => SetPrinter(CreatePrinter(model.Printer.Model, model.Printer.PortName, model.Printer.Settings), model.Printer.Model.ToString()));
            if (model.CoinSolve != null && model.CoinSolve.Model != devices.HardBinding.CoinSolveModel.None)
                TryCreate("CoinSolve", model.CoinSolve.PortName, () => SetCoinSolve(CreateCoinSolve(model.CoinSolve.Model, model.CoinSolve.PortName, model.CoinSolve.Settings), model.CoinSolve.Model.ToString()));
            // Only one hopper model is built from the binding, and any other hopper model is
            // ignored. The lambda returns true unconditionally, so the port is recorded whenever
            // the constructor does not throw.
            if (model.Hopper != null && model.Hopper.Model == devices.HardBinding.HopperModel.MKII)
                TryCreate("Hopper", model.Hopper.PortName, () => { Hopper = new devices.CubeHopperMKII(model.Hopper.PortName, model.Hopper.Settings); return true; });
            if (model.Dispenser != null && model.Dispenser.Model != devices.HardBinding.DispenserModel.None)
                TryCreate("Dispenser", model.Dispenser.PortName, () => SetDispenser(CreateDispenser(model.Dispenser.Model, model.Dispenser.PortName, model.Dispenser.Settings), model.Dispenser.Model.ToString()));
            // Only one watchdog model is built from the binding; any other leaves WatchDog null,
            // so Find_Devices may still create its own watchdog.
            if (model.WatchDog != null && model.WatchDog.Model == devices.HardBinding.WatchDogModel.VELRELIN1)
                TryCreate("WatchDog", model.WatchDog.PortName, () => { WatchDog = new devices.VELRELIN1(model.WatchDog.PortName, model.WatchDog.Settings); return true; });
        }

        /// <summary>Опрос свободных портов драйверами устройств</summary>
        private void SearchDevices()
        {
            List<string> ports = new List<string>(System.IO.Ports.SerialPort.GetPortNames());
            // The modem port and, when PinPad is 2, the PinPad port are removed so no probe writes
            // to them; Remove does nothing if the port is not in the list.
            if (mSettings != null && !string.IsNullOrEmpty(mSettings.ComPort))
                ports.Remove(mSettings.ComPort);
            if (clientsettings.PinPad == 2 && !string.IsNullOrEmpty(clientsettings.PinPadPort))
                ports.Remove(clientsettings.PinPadPort);
            // The default ordering is by string, not by number, so COM1, COM10, COM2 stay in that
            // order and COM10 is probed before COM2.
            ports.Sort();

            // Each port is claimed by at most one device, because after a hit the loop moves on.
            // Probes run in a fixed order (validator, coin acceptor, hopper, dispenser, printer),
            // and a type already found is not probed again, so only the first matching port of
            // each type is used.
            foreach (string port in ports)
            {
                // Local copy captured by the lambdas below.
                string p = port;
                if (Wallet == null && TryCreate("Validator", p, () => SearchWallet(p)))
                    continue;
                if (CoinSolve == null && TryCreate("CoinSolve", p, () => SearchCoinSolve(p)))
                    continue;
                if (Hopper == null && TryCreate("Hopper", p, () =>
                {
                    var s = devices.HardBinding.DefaultSettings.GetHopperPortSettings(devices.HardBinding.HopperModel.MKII);
                    // The port is opened with the hopper's default settings for the identity probe
                    // and closed again; only then is it handed to the driver constructor, with the
                    // same settings.
                    if (!ProbePort(p, s, devices.CubeHopperMKII.ItsYours)) return false;
                    Hopper = new devices.CubeHopperMKII(p, s);
                    return true;
                }))
                    continue;
                if (Dispenser == null && TryCreate("Dispenser", p, () =>
                {
                    var s = devices.HardBinding.DefaultSettings.GetDispenserPortSettings(devices.HardBinding.DispenserModel.LCDM1000);
                    string info, rom;
                    // The info and rom strings from the probe are not used after it.
                    if (!ProbePort(p, s, sp => devices.PuloonLCDM1000.ItsYour(sp, out info, out rom))) return false;
                    // If CreateDispenser yields null this returns false, so the port stays
                    // available to the printer probe.
                    return SetDispenser(CreateDispenser(devices.HardBinding.DispenserModel.LCDM1000, p, s), "LCDM1000");
                }))
                    continue;
                // The printer probe is the last chance for a port; its result is ignored because
                // the loop body ends here anyway.
                if (Printer == null)
                    TryCreate("Printer", p, () => SearchPrinter(p));
            }
        }

        /// <summary>
        /// Tries three validator checks on one port in turn and stops at the first that answers.
        /// The first check opens the port itself rather than through ProbePort, and its model and
        /// version strings become part of the display name.
        /// </summary>
        private bool SearchWallet(string port)
        {
            string model, version;
            // Settings are passed as null, so CreateWallet uses the constructor overload without
            // port settings.
            if (devices.CashFlow.ItsYour(port, out model, out version))
                return SetWallet(CreateWallet(devices.HardBinding.ValidatorModel.CashFlow, port, null), "CashFlow " + model + " " + version);

            var ictSettings = devices.HardBinding.DefaultSettings.GetValidatorPortSettings(devices.HardBinding.ValidatorModel.ICT);
            // The second check goes through ProbePort with that model's default settings, and the
            // same settings are then given to the driver.
            if (ProbePort(port, ictSettings, devices.ICTU70.ItsYour))
                return SetWallet(CreateWallet(devices.HardBinding.ValidatorModel.ICT, port, ictSettings), "ICT");

            // CCNet answers its bill table only to a validator of its protocol.
            var ccnetSettings = devices.HardBinding.DefaultSettings.GetValidatorPortSettings(devices.HardBinding.ValidatorModel.CCNet);
            // The last check builds the real driver instead of a separate probe; a successful
            // Activate is what identifies the device.
            devices.CashCodeSM ccnet = new devices.CashCodeSM(port, ccnetSettings);
            if (ccnet.Activate())
            {
                // Deactivated at once so the validator does not take bills during startup; the
                // same instance then becomes Wallet.
                ccnet.DesActivate();
                return SetWallet(ccnet, "CCNet");
            }
            // Disposed on failure so the port is released before the next device type probes it.
            ccnet.Dispose();
            return false;
        }

        /// <summary>
        /// Two coin acceptor probes run in a fixed order, each with its own model's default
        /// settings; the settings that passed are reused to build the driver. Other coin acceptor
        /// models can only come from the hard binding.
        /// </summary>
        private bool SearchCoinSolve(string port)
        {
            var eu9 = devices.HardBinding.DefaultSettings.GetCoinSolvePortSettings(devices.HardBinding.CoinSolveModel.EU9);
            if (ProbePort(port, eu9, devices.CoinSolveEU9.ItsYour))
                return SetCoinSolve(CreateCoinSolve(devices.HardBinding.CoinSolveModel.EU9, port, eu9), "EU9");
            var eu2 = devices.HardBinding.DefaultSettings.GetCoinSolvePortSettings(devices.HardBinding.CoinSolveModel.EU2);
            if (ProbePort(port, eu2, devices.CoinSolveEU2.ItsYour))
                return SetCoinSolve(CreateCoinSolve(devices.HardBinding.CoinSolveModel.EU2, port, eu2), "EU2");
            return false;
        }

        /// <summary>
        /// Runs the printer probes in list order and builds the first model whose probe answers,
        /// with the settings that probe used; the enum name becomes printer_name.
        /// </summary>
        private bool SearchPrinter(string port)
        {
            // Receives text from the first two probes only; it is not read afterwards.
            string about;
            var probes = new List<KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>>
            {
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.TerminalFA, sp => devices.Kit_Online.ItsYour(sp, out about)),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.IskraPrim, sp => devices.PrimIskra.ItsYour(sp, out about)),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.CitizenPPU700, devices.CitizenPPU700.ItsYour),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.CitizenPPU231, devices.CitizenPPU231.ItsYour),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.CitizenCST2000, devices.CitizenCST2000.ItsYour),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.StarTSP700, devices.StarTSP700.ItsYour),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.EpsonEUT422, devices.EpsonBAT500.ItsYour),
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.Wpk833, devices.Wpk833.ItsYour),
                // Swecoin takes any answer to its status request, so it is tried last.
                new KeyValuePair<devices.HardBinding.PrinterModel, Func<System.IO.Ports.SerialPort, bool>>(devices.HardBinding.PrinterModel.Swecoin2010, devices.Swecoin2010.ItsYour),
            };
            // Each probe reopens the port with its own model's settings, so a port with no printer
            // costs up to nine open-and-probe cycles.
            foreach (var probe in probes)
            {
                var settings = devices.HardBinding.DefaultSettings.GetPrinterPortSettings(probe.Key);
                if (ProbePort(port, settings, probe.Value))
                    return SetPrinter(CreatePrinter(probe.Key, port, settings), probe.Key.ToString());
            }
            return false;
        }

        /// <summary>Открывает порт с настройками модели и передает его пробе драйвера</summary>
        private static bool ProbePort(string port, devices.HardBinding.PortSettings settings, Func<System.IO.Ports.SerialPort, bool> itsYour)
        {
            // Settings are applied before Open so the first byte goes out with the model's
            // framing; the one-second timeouts keep a silent port from holding up the search.
            System.IO.Ports.SerialPort sp = new System.IO.Ports.SerialPort(port);
            try
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(sp, settings);
                sp.ReadTimeout = 1000;
                sp.WriteTimeout = 1000;
                sp.Open();
                // Any exception, including a busy port or a timeout that the probe lets escape,
                // counts as not this device and returns false.
                return itsYour(sp);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on every path, so the port is always released before a real driver opens it
                // again.
                if (sp.IsOpen)
                    sp.Close();
                sp.Dispose();
            }
        }

        /// <summary>
        /// Создание устройства; найденное устройство записывается в PortsDict (порт - имя драйвера,
        /// как их показывает окно настроек оператора). Ошибка драйвера - только в журнал.
        /// </summary>
        private bool TryCreate(string device, string port, Func<bool> create)
        {
            try
            {
                // create must both build the device and set its field, because
                // DeviceNameForSettings reads those fields; it is therefore called only after
                // create returned true.
                if (create())
                {
                    // Indexer assignment overwrites any earlier entry for the same port.
                    PortsDict[port] = DeviceNameForSettings(device);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Driver exceptions are logged with device and port and reported as false, so a
                // caller's probe chain carries on with the next option.
                pelranix.Logs.AddToProgrammerLog(string.Format("Устройство {0} на порту {1} не создано", device, port));
                pelranix.Logs.AddToExceptionLog(ex);
            }
            return false;
        }

        private string DeviceNameForSettings(string device)
        {
            // Some devices are named by their runtime class, others by the name their Set method
            // recorded.
            switch (device)
            {
                // Uses the driver class name, not the label passed to SetWallet, so the settings
                // window shows the class for every validator path.
                case "Validator": return Wallet.GetType().Name;
                case "Printer": return printer_name;
                case "Dispenser": return dispenser_name;
                case "Hopper": return Hopper.GetType().Name;
                case "WatchDog": return WatchDog.GetType().Name;
                // Three coin acceptor classes get short fixed codes; any other falls back to the
                // label recorded by SetCoinSolve.
                case "CoinSolve":
                    if (CoinSolve is devices.CoinSolveNRI13) return "NRI";
                    if (CoinSolve is devices.CoinSolveMicrocoinSP) return "MSC";
                    if (CoinSolve is devices.CoinSolveICT) return "ICT";
                    return coinsolve_name;
                // Unknown keys are returned unchanged.
                default: return device;
            }
        }

        private bool SetWallet(devices.IWallet wallet, string name)
        {
            // Each Set method assigns both the field and its name even for a null device, and
            // returns whether a device was set; that is the value TryCreate checks.
            Wallet = wallet;
            validator_name = name;
            return wallet != null;
        }

        private bool SetPrinter(devices.IPrinter printer, string name)
        {
            Printer = printer;
            printer_name = name;
            return printer != null;
        }

        private bool SetCoinSolve(devices.ICoinSolve coinSolve, string name)
        {
            CoinSolve = coinSolve;
            coinsolve_name = name;
            return coinSolve != null;
        }

        private bool SetDispenser(devices.IDispenser dispenser, string name)
        {
            Dispenser = dispenser;
            dispenser_name = name;
            return dispenser != null;
        }

        private devices.IWallet CreateWallet(devices.HardBinding.ValidatorModel model, string port, devices.HardBinding.PortSettings settings)
        {
            // Models with no case return null, which through SetWallet makes TryCreate report
            // failure.
            switch (model)
            {
                case devices.HardBinding.ValidatorModel.CCNet: return new devices.CashCodeSM(port, settings);
                case devices.HardBinding.ValidatorModel.JCM: return new devices.JCM(port, settings);
                // A null settings value selects the overload without port settings, which is the
                // path SearchWallet's first check takes.
                case devices.HardBinding.ValidatorModel.ICT: return settings != null ? devices.ICTU70.Create(port, CurrentCountry, settings) : devices.ICTU70.Create(port, CurrentCountry);
                case devices.HardBinding.ValidatorModel.CashFlow: return settings != null ? new devices.CashFlow(port, CurrentCountry, settings) : new devices.CashFlow(port, CurrentCountry);
                // This model falls back to its default settings when none are given, while the
                // first two cases pass settings on as is, null included.
                case devices.HardBinding.ValidatorModel.NV: return new devices.Validators.NV(port, settings ?? devices.HardBinding.DefaultSettings.GetValidatorPortSettings(model));
                default: return null;
            }
        }

        private devices.IPrinter CreatePrinter(devices.HardBinding.PrinterModel model, string port, devices.HardBinding.PortSettings settings)
        {
            // The printer drivers take different arguments: some get fiscalization, some also
            // clientsettings, and some only port and settings.
            switch (model)
            {
                case devices.HardBinding.PrinterModel.AV268: return new devices.AV268(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.CBM1000t2: return new devices.CBM1000t2(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.CitizenCST2000: return new devices.CitizenCST2000(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.CitizenPPU231: return new devices.CitizenPPU231(port, settings);
                case devices.HardBinding.PrinterModel.CitizenPPU700: return new devices.CitizenPPU700(port, clientsettings, settings, fiscalization);
                case devices.HardBinding.PrinterModel.CustomTG2480: return new devices.CustomTG2480(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.CustomVKP80: return new devices.CustomVKP80_TM(port, settings);
                case devices.HardBinding.PrinterModel.KP312: return new devices.KP312(port, settings);
                case devices.HardBinding.PrinterModel.StarTSP700: return new devices.StarTSP700(port, clientsettings, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StarTSP700II: return new devices.StarTSP700II(port, clientsettings, settings, fiscalization);
                case devices.HardBinding.PrinterModel.Swecoin2010: return new devices.Swecoin2010(port, settings);
                case devices.HardBinding.PrinterModel.PayVKP: return new devices.PayVKP80K(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.PayPPU: return new devices.PayPPU700K(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.PayCTS: return new devices.PayCTS2000K(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.Yarus01K: return new devices.Yarus01K(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.Yarus02K: return new devices.Yarus02K(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StrichMiniFRK: return new devices.StrichMiniFRK(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StrichKioskFRK: return new devices.StrichKioskFRK(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StrichComboFRK: return new devices.StrichComboFRK(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StrichLightFRK: return new devices.StrichLightFRK(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.StrichFRK: return new devices.StrichFRK(port, settings, fiscalization);
                case devices.HardBinding.PrinterModel.EpsonEUT422: return new devices.EpsonBAT500(port, clientsettings, settings, fiscalization);
                case devices.HardBinding.PrinterModel.MStarTK: return new devices.MStarTK(port, settings);
                case devices.HardBinding.PrinterModel.Wpk833: return new devices.Wpk833(port, clientsettings, settings, fiscalization);
                case devices.HardBinding.PrinterModel.IskraPrim: return new devices.PrimIskra(port, settings);
                case devices.HardBinding.PrinterModel.TerminalFA: return new devices.Kit_Online(port, settings);
                // Models without a case, including any enum value added later, yield null.
                default: return null;
            }
        }

        private devices.ICoinSolve CreateCoinSolve(devices.HardBinding.CoinSolveModel model, string port, devices.HardBinding.PortSettings settings)
        {
            switch (model)
            {
                case devices.HardBinding.CoinSolveModel.EU2: return new devices.CoinSolveEU2(port, settings);
                case devices.HardBinding.CoinSolveModel.EU9: return new devices.CoinSolveEU9(port, settings);
                case devices.HardBinding.CoinSolveModel.NRI13: return new devices.CoinSolveNRI13(port, CurrentCountry, settings);
                case devices.HardBinding.CoinSolveModel.Microcoin: return new devices.CoinSolveMicrocoinSP(port, CurrentCountry, settings);
                // Both enum values share one driver class, so DeviceNameForSettings reports either
                // as the same short code.
                case devices.HardBinding.CoinSolveModel.SCA1:
                case devices.HardBinding.CoinSolveModel.ICT: return new devices.CoinSolveICT(port, CurrentCountry, settings);
                default: return null;
            }
        }

        private devices.IDispenser CreateDispenser(devices.HardBinding.DispenserModel model, string port, devices.HardBinding.PortSettings settings)
        {
            switch (model)
            {
                case devices.HardBinding.DispenserModel.LCDM1000: return new devices.PuloonLCDM1000(port, settings);
                case devices.HardBinding.DispenserModel.LCDM2000: return new devices.PuloonLCDM2000(port, settings);
                // Only two dispenser models are built; any other returns null.
                default: return null;
            }
        }

        /// <summary>
        /// Подписка на события устройств и приложения (сервис-обертка подписана при создании в
        /// Inicilize_Objects)
        /// </summary>
        private void Subscribe_Events()
        {
            // Application-wide handlers come first; they do not depend on any device being
            // present.
            this.Exit += App_Exit;
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            this.LoadCompleted += App_LoadCompleted;

            // Device handlers are attached only to fields set at call time, so this has effect
            // only after Find_Devices; a device created later gets no handlers here.
            if (Wallet != null)
            {
                Wallet.OnChangeStatusEvent += OnValidatorStateChange;
                // Bills are credited through AddMoneyToPayment, and CheckForAccept is consulted
                // for each bill before the wallet takes it.
                Wallet.CallBackAddFunc = AddMoneyToPayment;
                Wallet.IfBillCanBeAccepted = CheckForAccept;

                // Stacker and cassette events exist only on this wallet class, so they are
                // attached only when the wallet is one.
                devices.CashFlow cashFlow = Wallet as devices.CashFlow;
                if (cashFlow != null)
                {
                    cashFlow.onStacker += App_onStacker;
                    cashFlow.onDropCassete += App_onDropCassete;
                    cashFlow.onUnDropCassete += App_onUnDropCassete;
                }
            }

            if (Printer != null)
            {
                // Same type test that Find_Devices uses for fiscal setup, so each printer kind
                // gets the handler that matches its init path.
                if (Printer is devices.IOnlineFiscal54)
                    Printer.OnChangePrinterStatus += OnPrinterStateChange_Alternative;
                else
                    Printer.OnChangePrinterStatus += OnPrinterStateChange;
                if (FiscalPrinterForMainForm != null)
                    FiscalPrinterForMainForm.OnChangeFiscalPrinterStatus += OnFiscalStateChange;
            }

            if (CoinSolve != null)
                CoinSolve.OnGetCoin += CoinSolve_OnGetCoin;

            if (Dispenser != null)
                Dispenser.OnDispenserStateChange += OnDispenserStateChange;
        }

        /// <summary>Принятая монета идет в текущий платеж так же, как купюра</summary>
        private void CoinSolve_OnGetCoin(object sender, EventArgs e)
        {
            // Events with another argument type or a value of zero or less are ignored, so only
            // positive amounts reach the uint cast.
            devices.CoinSolveEventArgsEx coin = e as devices.CoinSolveEventArgsEx;
            if (coin != null && coin.Value > 0)
                AddMoneyToPayment((uint)coin.Value, true);
        }

        /// <summary>
        /// Завершение работы клиента: прием денег и устройства останавливаются, порты и канал
        /// закрываются, приложение завершается.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Intake stops first so no bill or coin is accepted while the devices are being
                // torn down.
                DesactivateValidator();
                DesactivateCoinAcceptor();
                // Set before the coin acceptor is disposed in the loop below.
                if (CoinSolve != null)
                    CoinSolve.MustStop = true;
                if (ModemListenTimer != null)
                    ModemListenTimer.Dispose();
                if (ServerConnectForSendingTimer != null)
                    ServerConnectForSendingTimer.Dispose();
                if (WatchDog != null)
                    WatchDog.Stop();

                // Each device is disposed in its own try, so one failing Dispose is logged and the
                // rest still run; null entries and objects that are not IDisposable are skipped by
                // the as cast.
                foreach (object device in new object[] { Wallet, Printer, CoinSolve, Hopper, Dispenser, WatchDog, PinPadKbrd })
                {
                    IDisposable d = device as IDisposable;
                    if (d != null)
                    {
                        try { d.Dispose(); }
                        catch (Exception ex) { pelranix.Logs.AddToExceptionLog(ex); }
                    }
                }
                CloseNamedPipe();
            }
            catch (Exception ex)
            {
                // An error before this point skips the remaining cleanup steps but not the
                // shutdown below.
                pelranix.Logs.AddToProgrammerLog("Dispose()");
                pelranix.Logs.AddToExceptionLog(ex);
            }

            // Shutdown sits outside the try so the application exits even when cleanup failed;
            // from another thread it is marshalled to the dispatcher with a synchronous Invoke.
            if (Dispatcher.CheckAccess())
                Shutdown();
            else
                Dispatcher.Invoke(new Action(() => Shutdown()));
        }
    #endregion
    }
}

/*
 * Shows and edits terminal settings in a WPF window: values are read from a shared ClientSettings
 * object and from HardBindingManager into controls, and each section writes its values back only
 * when its own apply button is pressed. The constructor fills the serial-port lists, selects item
 * 0 in every device-model combo, overlays any stored device binding, loads the other sections and
 * only then sets _constructorIsLoaded, so change events raised while loading do not enable the
 * device accept button. Device model combos are kept in step with the model enums through fixed
 * item indices shared by the SetXModel methods and SetCurrentDevices. A model selection loads that
 * model's default port settings unless a one-shot _noLoadDefault flag, set while stored settings
 * are being restored, tells the handler to keep them. The performance and visual tabs are reloaded
 * from clientSettings each time they are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;
using System.IO.Ports;
using devices.HardBinding;
using devices;
using pelranix.Enums;
using System.Diagnostics;
using System.IO;

namespace windows
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// Settings object supplied by the caller; every apply handler assigns straight into it,
        /// and closing the window writes nothing on its own.
        /// </summary>
        private ClientSettings clientSettings { get; set; }
        /// <summary>
        /// Stays false until the constructor has finished loading, so SelectionChanged, Checked and
        /// onChangeValues events raised by the loading code do not enable hdvAcceptButton; the
        /// constructor sets it to true as its final step.
        /// </summary>
        private bool _constructorIsLoaded = false;

        /// <summary>
        /// Optional map from port name (key) to detected device name (value), read only by
        /// SetCurrentDevices; when it is null the detected-devices button changes nothing.
        /// </summary>
        private Dictionary<string, string> PortDicts { get; set; }

        /// <summary>
        /// Closes the window without applying anything; changes not yet applied are discarded,
        /// while sections already applied remain in clientSettings.
        /// </summary>
        void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fiscal mode chosen in cbFiscalSettings but not yet applied; it starts as Normal, is
        /// updated by cbFiscalSettings_SelectionChanged and reaches clientSettings only in
        /// applyFiscalSettingsButton_Click.
        /// </summary>
        IntegratorWorkMode103 IntegerotorWorkMode = IntegratorWorkMode103.Normal;

        /// <summary>
        /// PD may be left null; in that case the detected-devices button has nothing to fill in.
        /// </summary>
        public SettingsWindow(ClientSettings cs, Dictionary<string, string> PD = null)
        {
            clientSettings = cs;
            PortDicts = PD;
            // The named controls exist only after InitializeComponent, so every loader below must
            // run after it.
            InitializeComponent();

            // Port lists are filled first so the port combos already hold the current port names
            // before stored bindings set their Text.
            LoadPortsArray();
            // Selects item 0 in every model combo before stored bindings are applied; running it
            // after SetCurrentDeviceSettings would put each stored model back to item 0.
            LoadDeviceTypeBoxs();
            // Selecting a stored model here raises the model handler, and the one-shot flag set
            // just before each selection keeps the stored port settings in place of the defaults.
            SetCurrentDeviceSettings();
            SetOtherParameters();
            SetLogSettings();

            SetCheckCounterSettings();
            SetTerminalFiscalSettings();

            // These fiscal and card-payment controls are hidden here no matter what is stored in
            // clientSettings.
            lblFiscalKZSettings.Visibility = cbFiscalSettingsKZOnOff.Visibility = lblFiscalKZPath.Visibility = tbFiscaKZPath.Visibility =
                btnFiscaKZPath.Visibility = applyFiscalKZSettingsButton.Visibility = Visibility.Hidden;
            cardPaymentSettings.IsEnabled = false;
            cardPaymentSettings.Visibility = Visibility.Hidden;

            // All five port-settings controls are subscribed only after their stored Model values
            // have been assigned; the shared handler also checks _constructorIsLoaded.
            SubscriveEvents();
            // From this point on, any device-related change enables hdvAcceptButton.
            _constructorIsLoaded = true;
        }

        /// <summary>
        /// SelectionChanged bubbles up from combo boxes inside the tabs, so events whose
        /// OriginalSource is not tcMain are ignored; otherwise picking a port would also reload a
        /// tab's model.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tcMain) return;
            // Tab 1 passes clientSettings to the visual settings control, and tab 2 reloads the
            // performance checkboxes, dropping any unapplied edits there; all other tabs load
            // nothing on selection.
            switch (tcMain.SelectedIndex)
            {
                case 1:
                    vsControl.SetModel(clientSettings);
                    break;
                case 2:
                    SetPerfomanceModel();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Brings the device tab in line with the stored mode. In manual mode each device line from
        /// HardBindingManager.Model is loaded only when it is present and not the "no device"
        /// value, and devices that are skipped keep the item-0 state set by LoadDeviceTypeBoxs.
        /// </summary>
        private void SetCurrentDeviceSettings()
        {

            // The radio buttons are set here before _constructorIsLoaded becomes true, so their
            // Checked and Unchecked handlers do not change grid visibility or the accept button;
            // the grid visibility is set explicitly in its place.
            if (clientSettings.HardSetDevices)
            {
                autoFindDeviceRB.IsChecked = false;
                autoFindDeviceRB2.IsChecked = true;
                devicesGrid.Visibility = Visibility.Visible;
                // When the manager is not ready, manual mode is still shown but every device stays
                // at its item-0 defaults.
                if (HardBindingManager.IsReady)
                {
                    var model = HardBindingManager.Model;
                    if (model.Validator != null && model.Validator.Model != ValidatorModel.noValidator)
                    {
                        // Stored port settings and port name are assigned before the model is
                        // selected, so the model handler can leave them untouched.
                        validatorPortSettings.Model = model.Validator.Settings;
                        validatorPort.Text = model.Validator.PortName;
                        // Has to be set before SetValidatorModel; the SelectionChanged that this
                        // selection raises consumes the flag and returns before defaults would
                        // replace the stored settings.
                        _noLoadDefaultValidatorSettings = true;
                        SetValidatorModel(model.Validator.Model);
                        validatorPort.IsEnabled = true;
                        validatorPortSettings.IsEnabled = true;
                    }
                    if (model.Printer != null && model.Printer.Model != PrinterModel.noPrinter)
                    {
                        printerPortSettings.Model = model.Printer.Settings;
                        printerPort.Text = model.Printer.PortName;
                        // Same ordering as for the validator: settings, port, one-shot flag, then
                        // model selection.
                        _noLoadDefaultPrinterSettings = true;
                        SetPrinterModel(model.Printer.Model);
                        printerPort.IsEnabled = true;
                        printerPortSettings.IsEnabled = true;
                    }
                    if (model.CoinSolve != null && model.CoinSolve.Model != CoinSolveModel.noCoinSolve)
                    {
                        coinSolvePortSettings.Model = model.CoinSolve.Settings;
                        coinSolvePort.Text = model.CoinSolve.PortName;
                        // Same ordering for the coin acceptor, which keeps the stored coin port
                        // settings.
                        _noLoadDefaultCoinSolveSettings = true;
                        SetCoinSolveModel(model.CoinSolve.Model);
                        coinSolvePort.IsEnabled = true;
                        coinSolvePortSettings.IsEnabled = true;
                    }
                    if (model.WatchDog != null && model.WatchDog.Model != WatchDogModel.noWatchDog)
                    {
                        watchDogPortSettings.Model = model.WatchDog.Settings;
                        watchDogPort.Text = model.WatchDog.PortName;
                        // Same ordering for the watchdog device.
                        _noLoadDefaultWatchDogSettings = true;
                        SetWatchDogModel(model.WatchDog.Model);
                        watchDogPort.IsEnabled = true;
                        watchDogPortSettings.IsEnabled = true;
                    }
                    if (model.Dispenser != null && model.Dispenser.Model != DispenserModel.noDispenser)
                    {
                        hopperPortSettings.Model = model.Dispenser.Settings;
                        hopperPort.Text = model.Dispenser.PortName;
                        // The dispenser binding uses the hopper controls and the dispenser flag,
                        // which is the one read by hopperModel_SelectionChanged.
                        _noLoadDefaulDispenserSettings = true;
                        SetDispenserModel(model.Dispenser.Model);
                        hopperPort.IsEnabled = true;
                        hopperPortSettings.IsEnabled = true;
                    }
                }
            }
            else
            {
                // Automatic mode: the manual device grid is hidden, while the combos keep their
                // item-0 defaults underneath.
                autoFindDeviceRB2.IsChecked = false;
                autoFindDeviceRB.IsChecked = true;
                devicesGrid.Visibility = Visibility.Hidden;

            }
        }

        /// <summary>
        /// Adds each port name found when the window opens to all six port combos; no refresh
        /// happens later, so a port added afterwards appears only when the window is reopened.
        /// </summary>
        private void LoadPortsArray()
        {
            string[] ports = SerialPort.GetPortNames();

            // When the port name array is empty, no items are added and the port combos start
            // empty.
            if (ports != null)
            {
                foreach (string s in ports)
                {
                    validatorPort.Items.Add(s);
                    printerPort.Items.Add(s);
                    watchDogPort.Items.Add(s);
                    coinSolvePort.Items.Add(s);
                    hopperPort.Items.Add(s);
                    ingenicoPortSettings.Items.Add(s);
                }
            }
        }

        /// <summary>
        /// Selecting item 0 raises each model combo's SelectionChanged, and that handler enables or
        /// disables the device's port controls according to what item 0 converts to.
        /// </summary>
        private void LoadDeviceTypeBoxs()
        {
            // A single try covers all six selections, so the first index or cast failure skips
            // every selection after it without any message.
            try
            {
                (validatorModel.Items[0] as ComboBoxItem).IsSelected = true;
                (printerModel.Items[0] as ComboBoxItem).IsSelected = true;
                (coinSolveModel.Items[0] as ComboBoxItem).IsSelected = true;
                (watchDogModel.Items[0] as ComboBoxItem).IsSelected = true;
                (hopperModel.Items[0] as ComboBoxItem).IsSelected = true;
                (ingenicoPortSettings.Items[0] as ComboBoxItem).IsSelected = true;
            }
            catch { }
        }

        /// <summary>
        /// All five port-settings controls share a single handler, since any change only has to
        /// enable the device accept button.
        /// </summary>
        private void SubscriveEvents()
        {
            validatorPortSettings.onChangeValues += validatorPortSettings_onChangeValues;
            printerPortSettings.onChangeValues += validatorPortSettings_onChangeValues;
            coinSolvePortSettings.onChangeValues += validatorPortSettings_onChangeValues;
            watchDogPortSettings.onChangeValues += validatorPortSettings_onChangeValues;
            hopperPortSettings.onChangeValues += validatorPortSettings_onChangeValues;
        }

        /// <summary>
        /// Enables the device accept button for port-settings changes made after loading has
        /// finished.
        /// </summary>
        private void validatorPortSettings_onChangeValues()
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enables the device accept button once loading is over; it does not change any port
        /// settings.
        /// </summary>
        private void validatorPort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// One-shot flag: SetCurrentDeviceSettings sets it, and the next
        /// validatorModel_SelectionChanged clears it and skips loading defaults.
        /// </summary>
        private bool _noLoadDefaultValidatorSettings = false;
        /// <summary>
        /// After loading, any model change enables accept. A pending one-shot flag is consumed and
        /// the handler returns. Otherwise the new item's text is converted to a ValidatorModel: "no
        /// validator" disables the port controls, and any other model enables them and replaces the
        /// port settings with that model's defaults, discarding edits made in the port-settings
        /// control.
        /// </summary>
        private void validatorModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }

            if (_noLoadDefaultValidatorSettings)
            {
                _noLoadDefaultValidatorSettings = false;
                return;
            }
            // The model comes from the Content text of the newly selected ComboBoxItem, so the
            // item text in the XAML must be a string that ConverterType recognises.
            string modelName = (e.AddedItems[0] as ComboBoxItem).Content.ToString();
            ValidatorModel vm = ConverterType.GetValidatorModel(modelName);

            // The return leaves the last port settings in the disabled control, and Button_Click_1
            // does not require a port for "no validator".
            if (vm == ValidatorModel.noValidator)
            {
                validatorPort.IsEnabled = false;
                validatorPortSettings.IsEnabled = false;
                return;
            }
            else
            {
                validatorPort.IsEnabled = true;
                validatorPortSettings.IsEnabled = true;
            }

            //Устаноить настройки для валидатора
            validatorPortSettings.Model = DefaultSettings.GetValidatorPortSettings(vm);
        }

        /// <summary>
        /// One-shot flag for the printer, set while a stored printer binding is restored.
        /// </summary>
        private bool _noLoadDefaultPrinterSettings = false;
        /// <summary>
        /// Works the same way as validatorModel_SelectionChanged: it consumes the flag, disables
        /// the port controls for "no printer", and otherwise loads the default port settings for
        /// the model.
        /// </summary>
        private void printerModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }

            if (_noLoadDefaultPrinterSettings)
            {
                _noLoadDefaultPrinterSettings = false;
                return;
            }
            string modelName = (e.AddedItems[0] as ComboBoxItem).Content.ToString();
            PrinterModel pm = ConverterType.GetPrinterModel(modelName);

            if (pm == PrinterModel.noPrinter)
            {
                printerPort.IsEnabled = false;
                printerPortSettings.IsEnabled = false;
                return;
            }

            else
            {
                printerPort.IsEnabled = true;
                printerPortSettings.IsEnabled = true;
            }
            //Установить настройки для принтера
            printerPortSettings.Model = DefaultSettings.GetPrinterPortSettings(pm);
        }

        /// <summary>
        /// One-shot flag for the coin acceptor, consumed by coinSolveModel_SelectionChanged.
        /// </summary>
        private bool _noLoadDefaultCoinSolveSettings = false;
        /// <summary>
        /// Works the same way for the coin acceptor combo, converting the item text with
        /// GetCoinSolveModel.
        /// </summary>
        private void coinSolveModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }

            if (_noLoadDefaultCoinSolveSettings)
            {
                _noLoadDefaultCoinSolveSettings = false;
                return;
            }
            string modelName = (e.AddedItems[0] as ComboBoxItem).Content.ToString();
            CoinSolveModel cm = ConverterType.GetCoinSolveModel(modelName);

            if (cm == CoinSolveModel.noCoinSolve)
            {
                coinSolvePort.IsEnabled = false;
                coinSolvePortSettings.IsEnabled = false;
                return;
            }
            else
            {
                coinSolvePort.IsEnabled = true;
                coinSolvePortSettings.IsEnabled = true;
            }
            //Устаноить настройки для монетоприемника
            coinSolvePortSettings.Model = DefaultSettings.GetCoinSolvePortSettings(cm);
        }

        /// <summary>
        /// One-shot flag for the watchdog device.
        /// </summary>
        private bool _noLoadDefaultWatchDogSettings = false;
        /// <summary>
        /// Works the same way for the watchdog combo, converting the item text with
        /// GetWatchDogModel.
        /// </summary>
        private void watchDogModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }

            if (_noLoadDefaultWatchDogSettings)
            {
                _noLoadDefaultWatchDogSettings = false;
                return;
            }
            string modelName = (e.AddedItems[0] as ComboBoxItem).Content.ToString();
            WatchDogModel dm = ConverterType.GetWatchDogModel(modelName);

            if (dm == WatchDogModel.noWatchDog)
            {
                watchDogPort.IsEnabled = false;
                watchDogPortSettings.IsEnabled = false;
                return;
            }
            else
            {
                watchDogPort.IsEnabled = true;
                watchDogPortSettings.IsEnabled = true;
            }
            //Установить настройки для сторожевого таймера
            watchDogPortSettings.Model = DefaultSettings.GetWatchDogPortSettings(dm);
        }

        private bool _noLoadDefaultHopperSettings = false;
        /// <summary>
        /// One-shot flag for the dispenser, set in SetCurrentDeviceSettings and read by the hopper
        /// combo handler.
        /// </summary>
        private bool _noLoadDefaulDispenserSettings = false;
        /// <summary>
        /// The hopper combo is converted to a DispenserModel, not a HopperModel, and defaults come
        /// from GetDispenserPortSettings.
        /// </summary>
        private void hopperModel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
            }

            if (_noLoadDefaulDispenserSettings)
            {
                _noLoadDefaulDispenserSettings = false;
                return;
            }
            var modelName = (e.AddedItems[0] as ComboBoxItem).Content.ToString();
            var hm = ConverterType.GetDispenserModel(modelName);
            if (hm == DispenserModel.noDispenser)
            {
                hopperPort.IsEnabled = false;
                hopperPortSettings.IsEnabled = false;
                return;
            }
            else
            {
                hopperPort.IsEnabled = true;
                hopperPortSettings.IsEnabled = true;
            }
            //Установить настройки для диспенсера
            hopperPortSettings.Model = DefaultSettings.GetDispenserPortSettings(hm);
        }

        /// <summary>
        /// Once loading has finished, hides the manual device grid and disables the
        /// detected-devices button, matching what SetCurrentDeviceSettings does for automatic mode,
        /// and enables accept so the mode change can be saved.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
                devicesGrid.Visibility = Visibility.Hidden;
                btnFindedDevices.IsEnabled = false;
            }
        }

        /// <summary>
        /// Reverse of RadioButton_Checked: shows the manual grid and allows filling it from
        /// detected devices.
        /// </summary>
        private void RadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_constructorIsLoaded)
            {
                hdvAcceptButton.IsEnabled = true;
                devicesGrid.Visibility = Visibility.Visible;
                btnFindedDevices.IsEnabled = true;
            }
        }

        /// <summary>
        /// Applies the device tab. In automatic mode only HardSetDevices is cleared and the stored
        /// binding is left as it is. In manual mode five device lines are built from the controls,
        /// each selected device must have a port, the binding model is assembled with a
        /// port-settings check per device, and it is serialized before HardSetDevices is set.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            if (autoFindDeviceRB.IsChecked == true)
            {
                // Accept is disabled here too, because automatic mode has nothing more to
                // validate.
                clientSettings.HardSetDevices = false;
                hdvAcceptButton.IsEnabled = false;
                return;
            }
            // The model is converted from the combo's SelectedValue string, while the port is
            // taken as typed or selected text.
            var valLine = new ValidatorLine()
            {
                Model = ConverterType.GetValidatorModel(validatorModel.SelectedValue.ToString()),
                PortName = validatorPort.Text,
                Settings = validatorPortSettings.Model
            };
            var printLine = new PrinterLine()
            {
                Model = ConverterType.GetPrinterModel(printerModel.SelectedValue.ToString()),
                PortName = printerPort.Text,
                Settings = printerPortSettings.Model
            };
            var coinLine = new CoinSolveLine()
            {
                Model = ConverterType.GetCoinSolveModel(coinSolveModel.SelectedValue.ToString()),
                PortName = coinSolvePort.Text,
                Settings = coinSolvePortSettings.Model
            };
            var watchDogLine = new WatchDogLine()
            {
                Model = ConverterType.GetWatchDogModel(watchDogModel.SelectedValue.ToString()),
                PortName = watchDogPort.Text,
                Settings = watchDogPortSettings.Model
            };
            var hLine = new DispenserLine()
            {
                Model = ConverterType.GetDispenserModel(hopperModel.SelectedValue.ToString()),
                PortName = hopperPort.Text,
                Settings = hopperPortSettings.Model
            };

            // Checks run in the order validator, printer, coin acceptor, watchdog, dispenser; the
            // first device that has a model but empty port text shows an error and stops, and
            // nothing is saved.
            if (valLine.Model != ValidatorModel.noValidator)
            {
                if (string.IsNullOrEmpty(validatorPort.Text))
                {
                    MessageBox.Show("Не задан порт купюропремника", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (printLine.Model != PrinterModel.noPrinter)
            {
                if (string.IsNullOrEmpty(printerPort.Text))
                {
                    MessageBox.Show("Не задан порт принтера", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (coinLine.Model != CoinSolveModel.noCoinSolve)
            {
                if (string.IsNullOrEmpty(coinSolvePort.Text))
                {
                    MessageBox.Show("Не задан порт монетоприемника", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (watchDogLine.Model != WatchDogModel.noWatchDog)
            {
                if (string.IsNullOrEmpty(watchDogPort.Text))
                {
                    MessageBox.Show("Не задан порт сторожевого таймера", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }

            if (hLine.Model != DispenserModel.noDispenser)
            {
                if (string.IsNullOrEmpty(hopperPort.Text))
                {
                    MessageBox.Show("Не задан порт Диспенсера", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            // A fresh binding model is built, so the saved binding holds exactly the lines added
            // below.
            var bind = new HardBindingModel();

            // The port-settings check for a device runs only when AddDeviceLine has left that
            // device on the model. The first invalid settings throw DeviceBindExeption, which the
            // catch below turns into a message, so Serialize and the HardSetDevices update are
            // skipped.
            try
            {
                bind.AddDeviceLine(valLine);
                if (bind.Validator != null)
                {
                    if (!validatorPortSettings.ModelIsValid)
                    {
                        throw new DeviceBindExeption("Настройки порта не корректны");
                    }
                }
                bind.AddDeviceLine(printLine);
                if (bind.Printer != null)
                {
                    if (!printerPortSettings.ModelIsValid)
                    {
                        throw new DeviceBindExeption("Настройки порта не корректны");
                    }
                }
                bind.AddDeviceLine(coinLine);
                if (bind.CoinSolve != null)
                {
                    if (!coinSolvePortSettings.ModelIsValid)
                    {
                        throw new DeviceBindExeption("Настройки порта не корректны");
                    }
                }

                bind.AddDeviceLine(watchDogLine);
                if (bind.WatchDog != null)
                {
                    if (!watchDogPortSettings.ModelIsValid)
                    {
                        throw new DeviceBindExeption("Настройки порта не корректны");
                    }
                }

                bind.AddDeviceLine(hLine);
                if (bind.Dispenser != null)
                {
                    if (!hopperPortSettings.ModelIsValid)
                    {
                        throw new DeviceBindExeption("Настройки порта не корректны");
                    }
                }
                // Serialization runs before HardSetDevices is set, so the flag becomes true only
                // after the binding has been saved without a DeviceBindExeption.
                HardBindingManager.Serialize(bind);
                clientSettings.HardSetDevices = true;
            }
            catch (DeviceBindExeption de)
            {
                // On error the accept button stays enabled, so the user can correct the input and
                // try again.
                MessageBox.Show(de.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Reached only after a successful save; disabling accept marks the device tab as
            // unchanged.
            hdvAcceptButton.IsEnabled = false;
        }

        #region SET SETTINGS
        /// <summary>
        /// Maps a ValidatorModel to a fixed item index in validatorModel. The indices must match
        /// the XAML item order and the validator cases in SetCurrentDevices, and the "no validator"
        /// value leaves the current selection as it is. A changed selection raises
        /// validatorModel_SelectionChanged.
        /// </summary>
        private void SetValidatorModel(ValidatorModel vModel)
        {
            // An index beyond the combo's items or a non-ComboBoxItem entry is swallowed, and the
            // selection stays unchanged.
            try
            {
                var mod = vModel;
                switch (mod)
                {
                    case ValidatorModel.noValidator:
                        break;
                    case ValidatorModel.CashCodeSM:
                        (validatorModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    case ValidatorModel.ICT:
                        (validatorModel.Items[2] as ComboBoxItem).IsSelected = true;
                        break;
                    case ValidatorModel.JCM:
                        (validatorModel.Items[3] as ComboBoxItem).IsSelected = true;
                        break;
                    case ValidatorModel.CashFlow:
                        (validatorModel.Items[4] as ComboBoxItem).IsSelected = true;
                        break;
                    case ValidatorModel.NV:
                        (validatorModel.Items[5] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps each PrinterModel to printerModel item indices 1 through 27 in the order of the
        /// cases; SetCurrentDevices uses the same index for each matching device name, so both must
        /// change together when items are reordered.
        /// </summary>
        private void SetPrinterModel(PrinterModel pModel)
        {
            try
            {
                var mod = pModel;
                switch (mod)
                {
                    case PrinterModel.noPrinter:
                        break;
                    case PrinterModel.AV268:
                        (printerModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CBM1000t2:
                        (printerModel.Items[2] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CitizenCPP8001:
                        (printerModel.Items[3] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CitizenCST2000:
                        (printerModel.Items[4] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CitizenPPU231:
                        (printerModel.Items[5] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CitizenPPU700:
                        (printerModel.Items[6] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CustomTG2480:
                        (printerModel.Items[7] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.CustomVKP80:
                        (printerModel.Items[8] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.KP312:
                        (printerModel.Items[9] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StarTSP700:
                        (printerModel.Items[10] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StarTSP700II:
                        (printerModel.Items[11] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.Swecoin2010:
                        (printerModel.Items[12] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.PayVKP:
                        (printerModel.Items[13] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.PayPPU:
                        (printerModel.Items[14] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.PayCTS:
                        (printerModel.Items[15] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.Yarus01K:
                        (printerModel.Items[16] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.Yarus02K:
                        (printerModel.Items[17] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StrichMiniFRK:
                        (printerModel.Items[18] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StrichKioskFRK:
                        (printerModel.Items[19] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StrichComboFRK:
                        (printerModel.Items[20] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StrichLightFRK:
                        (printerModel.Items[21] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.StrichFRK:
                        (printerModel.Items[22] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.EpsonEUT422:
                        (printerModel.Items[23] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.MStarTK:
                        (printerModel.Items[24] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.Wpk833:
                        (printerModel.Items[25] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.IskraPrim:
                        (printerModel.Items[26] as ComboBoxItem).IsSelected = true;
                        break;
                    case PrinterModel.TerminalFA:
                        (printerModel.Items[27] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps the coin acceptor models to coinSolveModel items 1 through 5; SetCurrentDevices
        /// uses items 3 to 5 for the same models.
        /// </summary>
        private void SetCoinSolveModel(CoinSolveModel cModel)
        {
            try
            {
                var mod = cModel;
                switch (mod)
                {
                    case CoinSolveModel.noCoinSolve:
                        break;
                    case CoinSolveModel.MEI:
                        (coinSolveModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    case CoinSolveModel.Smart:
                        (coinSolveModel.Items[2] as ComboBoxItem).IsSelected = true;
                        break;
                    case CoinSolveModel.NRI:
                        (coinSolveModel.Items[3] as ComboBoxItem).IsSelected = true;
                        break;
                    case CoinSolveModel.MSC:
                        (coinSolveModel.Items[4] as ComboBoxItem).IsSelected = true;
                        break;
                    case CoinSolveModel.ICT:
                        (coinSolveModel.Items[5] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }


        /// <summary>
        /// Only one watchdog model maps to an item (index 1), and every other value leaves the
        /// selection as it is.
        /// </summary>
        private void SetWatchDogModel(WatchDogModel wModel)
        {
            try
            {
                var mod = wModel;
                switch (mod)
                {
                    case WatchDogModel.noWatchDog:
                        break;
                    case WatchDogModel.VELRELIN1:
                        (watchDogModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }


        /// <summary>
        /// Maps HopperModel to the hopper combo, using item 1 as DispenserModel.CubeHopperMKII
        /// does.
        /// </summary>
        private void SetHopperModel(HopperModel hModel)
        {
            try
            {
                var mod = hModel;
                switch (mod)
                {
                    case HopperModel.noHopper:
                        break;
                    case HopperModel.CubeHopperMKII:
                        (hopperModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Selects the dispenser model in hopperModel: item 1 or item 2, and no change for "no
        /// dispenser" or unknown values.
        /// </summary>
        private void SetDispenserModel(DispenserModel hModel)
        {
            try
            {
                var mod = hModel;
                switch (mod)
                {
                    case DispenserModel.noDispenser:
                        break;
                    case DispenserModel.CubeHopperMKII:
                        (hopperModel.Items[1] as ComboBoxItem).IsSelected = true;
                        break;
                    case DispenserModel.KalyaevskayMk11:
                        (hopperModel.Items[2] as ComboBoxItem).IsSelected = true;
                        break;
                    default:
                        break;
                }
            }
            catch { }
        }

        #endregion

        #region PerfomanceTab
        /// <summary>
        /// False while SetPerfomanceModel writes the checkboxes, so their Checked and Unchecked
        /// handlers do not enable the performance accept button.
        /// </summary>
        private bool _PerfomanceSettingsIsLoaded = false;
        /// <summary>
        /// Runs each time tab 2 is selected, so the checkboxes always show what is currently
        /// stored, not unapplied edits.
        /// </summary>
        private void SetPerfomanceModel()
        {
            _PerfomanceSettingsIsLoaded = false;
            processMaxPriorityCheckBox.IsChecked = clientSettings.MaxPriorityProcess;
            uiMaxPriorityCheckBox.IsChecked = clientSettings.MaxPriorityUIThread;

            keybardNoSoundCheckBox.IsChecked = clientSettings.KeyboardNoSound;
            keyboardNoAnimateCheckBox.IsChecked = clientSettings.KeyboardNoAnimation;
            _PerfomanceSettingsIsLoaded = true;
        }

        /// <summary>
        /// Enables the performance accept button only for user changes made after the tab has
        /// loaded.
        /// </summary>
        private void PerfomanceCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (_PerfomanceSettingsIsLoaded)
            {
                perfomanceAcceptBtn.IsEnabled = true;
            }
        }

        private void PerfomanceCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_PerfomanceSettingsIsLoaded)
            {
                perfomanceAcceptBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Each cast from bool? throws when a checkbox is null (indeterminate); the catch then
        /// keeps the assignments made before it, skips the rest, and leaves the accept button
        /// enabled.
        /// </summary>
        private void perfomanceAcceptBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                clientSettings.MaxPriorityProcess = (bool)processMaxPriorityCheckBox.IsChecked;
                clientSettings.MaxPriorityUIThread = (bool)uiMaxPriorityCheckBox.IsChecked;
                clientSettings.KeyboardNoSound = (bool)keybardNoSoundCheckBox.IsChecked;
                clientSettings.KeyboardNoAnimation = (bool)keyboardNoAnimateCheckBox.IsChecked;
                perfomanceAcceptBtn.IsEnabled = false;
            }
            catch { }
        }

        #endregion

        #region LogSetting
        /// <summary>
        /// Loads the single log option into its checkbox.
        /// </summary>
        private void SetLogSettings()
        {
            autoScrollingLog.IsChecked = clientSettings.AutoScrollingLog;
        }

        /// <summary>
        /// Saves auto-scrolling; an indeterminate checkbox makes the cast throw, and the stored
        /// value is then left unchanged.
        /// </summary>
        private void btnLogSetting_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                clientSettings.AutoScrollingLog = (bool)autoScrollingLog.IsChecked;
            }
            catch { }
        }
        #endregion

        #region DevicesTab
        /// <summary>
        /// Fills the manual device controls from the detected-devices map; nothing is saved until
        /// the device accept button is pressed.
        /// </summary>
        private void btnFindedDevices_Click(object sender, RoutedEventArgs e)
        {
            SetCurrentDevices();
        }

        /// <summary>
        /// For each port whose detected name matches a case, selects that model's item and puts the
        /// port name into the device's port text. Because loading has finished, each selection also
        /// loads default port settings. When several ports report the same kind of device, the
        /// entry enumerated last wins.
        /// </summary>
        private void SetCurrentDevices()
        {
            if (PortDicts != null)
            {
                foreach (var item in PortDicts)
                {
                    // Ports with an empty or null detected name are skipped.
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        switch (item.Value)
                        {
                            case "CashCodeSM":
                                (validatorModel.Items[1] as ComboBoxItem).IsSelected = true;
                                validatorPort.Text = item.Key;
                                break;
                            // The detected-name strings are matched literally and can differ from
                            // enum names; for example, "ICTU70" selects validator item 2 while
                            // "ICT" selects coin acceptor item 5.
                            case "ICTU70":
                                (validatorModel.Items[2] as ComboBoxItem).IsSelected = true;
                                validatorPort.Text = item.Key;
                                break;
                            case "JCM":
                                (validatorModel.Items[3] as ComboBoxItem).IsSelected = true;
                                validatorPort.Text = item.Key;
                                break;
                            case "CashFlow":
                                (validatorModel.Items[4] as ComboBoxItem).IsSelected = true;
                                validatorPort.Text = item.Key;
                                break;
                            case "NV":
                                (validatorModel.Items[5] as ComboBoxItem).IsSelected = true;
                                validatorPort.Text = item.Key;
                                break;

                            case "NRI":
                                (coinSolveModel.Items[3] as ComboBoxItem).IsSelected = true;
                                coinSolvePort.Text = item.Key;
                                break;
                            case "MSC":
                                (coinSolveModel.Items[4] as ComboBoxItem).IsSelected = true;
                                coinSolvePort.Text = item.Key;
                                break;
                            case "ICT":
                                (coinSolveModel.Items[5] as ComboBoxItem).IsSelected = true;
                                coinSolvePort.Text = item.Key;
                                break;
                            case "VELRELIN1":
                                (watchDogModel.Items[1] as ComboBoxItem).IsSelected = true;
                                watchDogPort.Text = item.Key;
                                break;
                            case "CubeHopperMKII":
                                (hopperModel.Items[1] as ComboBoxItem).IsSelected = true;
                                hopperPort.Text = item.Key;
                                break;

                            case "AV268":
                                (printerModel.Items[1] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CBM1000t2":
                                (printerModel.Items[2] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CitizenCPP8001":
                                (printerModel.Items[3] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CitizenCST2000":
                                (printerModel.Items[4] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CitizenPPU231":
                                (printerModel.Items[5] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CitizenPPU700":
                                (printerModel.Items[6] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CustomTG2480":
                                (printerModel.Items[7] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "CustomVKP80":
                                (printerModel.Items[8] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "KP312":
                                (printerModel.Items[9] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StarTSP700":
                                (printerModel.Items[10] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StarTSP700II":
                                (printerModel.Items[11] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "Swecoin2010":
                                (printerModel.Items[12] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "PayVKP":
                                (printerModel.Items[13] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "PayPPU":
                                (printerModel.Items[14] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "PayCTS":
                                (printerModel.Items[15] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "Yarus01K":
                                (printerModel.Items[16] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "Yarus02K":
                                (printerModel.Items[17] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StrichMiniFRK":
                                (printerModel.Items[18] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StrichKioskFRK":
                                (printerModel.Items[19] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StrichComboFRK":
                                (printerModel.Items[20] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StrichLightFRK":
                                (printerModel.Items[21] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "StrichFRK":
                                (printerModel.Items[22] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "EpsonEUT422":
                                (printerModel.Items[23] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "MStarTK":
                                (printerModel.Items[24] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "Wpk833":
                                (printerModel.Items[25] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "IskraPrim":
                                (printerModel.Items[26] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            case "TerminalFA":
                                (printerModel.Items[27] as ComboBoxItem).IsSelected = true;
                                printerPort.Text = item.Key;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Main Setting

        /// <summary>
        /// Copies the main options into their checkboxes. The ping checkbox is disabled, so it only
        /// shows the stored value, and btnMainSetting_Click writes that unchanged value back.
        /// </summary>
        private void SetOtherParameters()
        {
            chWeatherEnable.IsChecked = clientSettings.ShowWeather;
            noUpdatePictures.IsChecked = clientSettings.NoUpdatePictures;
            noWorkPrinter.IsChecked = clientSettings.NoWorkPrinter;
            noWorkPing.IsChecked = clientSettings.NoWorkPing;
            noWorkPing.IsEnabled = false;
            autoCashOut.IsChecked = clientSettings.AutoCashOut;
            noWorkPayment.IsChecked = clientSettings.NoWorkPayment;
            chShowCommission.IsChecked = clientSettings.ShowCommission;
            chShowAmountTo.IsChecked = clientSettings.ShowAmountTo;
        }

        /// <summary>
        /// Saves the main tab. Weather visualisation is switched only when the stored value
        /// changes: stored false with the box checked sets it true and calls
        /// VisualizeWeather(true), while stored true with the box checked does nothing. The other
        /// options each sit in their own try, so one indeterminate checkbox skips only its own
        /// value.
        /// </summary>
        private void btnMainSetting_Click(object sender, RoutedEventArgs e)
        {
            if (chWeatherEnable.IsChecked.Value)
            {
                if (!clientSettings.ShowWeather)
                {
                    clientSettings.ShowWeather = true;
                    WeatherManager.Instance.VisualizeWeather(true);
                }
            }
            else if (clientSettings.ShowWeather)
            {
                clientSettings.ShowWeather = false;
                WeatherManager.Instance.VisualizeWeather(false);
            }

            try
            {
                clientSettings.NoUpdatePictures = (bool)noUpdatePictures.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.NoWorkPrinter = (bool)noWorkPrinter.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.NoWorkPing = (bool)noWorkPing.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.AutoCashOut = (bool)autoCashOut.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.NoWorkPayment = (bool)noWorkPayment.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.ShowCommission = (bool)chShowCommission.IsChecked;
            }
            catch { }
            try
            {
                clientSettings.ShowAmountTo = (bool)chShowAmountTo.IsChecked;
            }
            catch { }
        }

        #endregion

        #region CheckCounter

        /// <summary>
        /// Shows whether the counter is in use and, when counter info exists, the number of checks
        /// printed so far; the maximum is shown only when it is above zero, otherwise the text box
        /// keeps its initial content.
        /// </summary>
        private void SetCheckCounterSettings()
        {
            if (clientSettings.UseCheckCounter)
                useCheckCounter.IsChecked = true;
            else
                useCheckCounter.IsChecked = false;
            if (CheckCounterBase.Info != null)
            {
                lblCheckCounter.Content = string.Format("С прошлой установки рулона распечатано {0} чеков", CheckCounterBase.Info.Current);
                if (CheckCounterBase.Info.Maximum > 0)
                    tbCheckCounter.Text = CheckCounterBase.Info.Maximum.ToString();
            }
        }

        /// <summary>
        /// Enables the counter only when the text parses to a positive number. For example, "250"
        /// sets UseCheckCounter, calls RefreshCounter(250) and updates the label, while "", "abc"
        /// or "0" leave maxChecks at 0, show a prompt and turn the counter off.
        /// </summary>
        private void applyCheckCounterButton_Click(object sender, RoutedEventArgs e)
        {
            if (useCheckCounter.IsChecked == true)
            {
                int maxChecks = 0;
                Int32.TryParse(tbCheckCounter.Text, out maxChecks);
                if (maxChecks > 0)
                {
                    clientSettings.UseCheckCounter = true;
                    CheckCounterBase.RefreshCounter(maxChecks);
                    lblCheckCounter.Content = string.Format("С прошлой установки рулона распечатано {0} чеков", CheckCounterBase.Info.Current);
                }
                else
                {
                    MessageBox.Show("Укажите количество чеков");
                    clientSettings.UseCheckCounter = false;
                }
            }
            else
                clientSettings.UseCheckCounter = false;
        }

        /// <summary>
        /// Handles the on-screen keypad. A button whose content parses as an int appends that
        /// digit, up to four characters (at most 9999), and any other button deletes the last
        /// character. For example, "123" followed by 4 gives "1234", the next digit is ignored, and
        /// delete turns "1234" back into "123".
        /// </summary>
        private void button_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Button bt = sender as Button;
            int a = -1;
            if (bt != null)
            {
                if (int.TryParse(bt.Content.ToString(), out a))
                {
                    if (tbCheckCounter.Text.Length >= 4)
                        return;
                    tbCheckCounter.Text += a.ToString();
                }
                else if (tbCheckCounter.Text.Length > 0)
                    tbCheckCounter.Text = tbCheckCounter.Text.Substring(0, tbCheckCounter.Text.Length - 1);
            }
        }

        #endregion

        #region FiscalSettings

        /// <summary>
        /// Selects the combo index for the stored mode. A changed index raises
        /// cbFiscalSettings_SelectionChanged, which sets the description and the pending
        /// IntegerotorWorkMode; any other mode leaves the selection as it is.
        /// </summary>
        private void SetTerminalFiscalSettings()
        {
            if (clientSettings.IntegratorWorkMode == IntegratorWorkMode103.Normal)
                cbFiscalSettings.SelectedIndex = 0;
            else if (clientSettings.IntegratorWorkMode == IntegratorWorkMode103.FR)
                cbFiscalSettings.SelectedIndex = 1;
            else if (clientSettings.IntegratorWorkMode == IntegratorWorkMode103.FRNoMoney)
                cbFiscalSettings.SelectedIndex = 2;
        }

        /// <summary>
        /// Indices 0, 1 and 2 map to Normal, FR and FRNoMoney and set the matching description; any
        /// other index, such as -1, changes neither the text nor the pending mode.
        /// </summary>
        private void cbFiscalSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cbFiscalSettings.SelectedIndex)
            {
                case 0:
                    tbFiscalSettingsDetail.Text = "Обычный режим работы.\r\nБанковская модель, фискальник или другое";
                    IntegerotorWorkMode = IntegratorWorkMode103.Normal;
                    break;
                case 1:
                    tbFiscalSettingsDetail.Text = "Работа через фискальный сервер\r\nс печатью точных копий чека на терминале";
                    IntegerotorWorkMode = IntegratorWorkMode103.FR;
                    break;
                case 2:
                    tbFiscalSettingsDetail.Text = "Печатается чек, идентичный фискальному,\r\nс указанными реквизитами";
                    IntegerotorWorkMode = IntegratorWorkMode103.FRNoMoney;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Saves the pending mode unconditionally, so pressing apply without changing the combo
        /// writes back the mode shown.
        /// </summary>
        private void applyFiscalSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            clientSettings.IntegratorWorkMode = IntegerotorWorkMode;
        }

        #endregion

        #region TMCards

        /// <summary>
        /// Loads the card options; the port text is set only when a port is stored, otherwise the
        /// combo keeps whatever was selected when loading.
        /// </summary>
        private void setTMCardSettings()
        {
            chEnableCards.IsChecked = clientSettings.EnableCards;

            if (!string.IsNullOrEmpty(clientSettings.IngenicoPort))
            {
                ingenicoPortSettings.Text = clientSettings.IngenicoPort;
            }
        }

        /// <summary>
        /// Enables the card accept button on any port change, with no loading guard.
        /// </summary>
        private void ingenicoPortSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            creditCardAcceptButton.IsEnabled = true;
        }

        /// <summary>
        /// When the card box is unchecked, cards are disabled, the port is cleared and the handler
        /// returns. When it is checked, EnableCards is set first and the selected value must
        /// contain "COM" (for example "COM3") to be stored; otherwise a prompt is shown,
        /// IngenicoPort keeps its previous value and EnableCards stays true.
        /// </summary>
        private void creditCardAcceptButton_Click(object sender, RoutedEventArgs e)
        {
            if (chEnableCards.IsChecked.Value)
            {
                clientSettings.EnableCards = true;
            }

            else
            {
                clientSettings.EnableCards = false;
                clientSettings.IngenicoPort = string.Empty;
                return;
            }

            var p = ingenicoPortSettings.SelectedValue.ToString();

            if (!string.IsNullOrEmpty(p) && p.Contains("COM"))
            {
                clientSettings.IngenicoPort = p;
            }

            else
            {
                MessageBox.Show("Укажите параметры подключения оборудования");
            }
        }

        #endregion

        #region FiscalKZ

        /// <summary>
        /// Loads the path and switch, then calls the matching handler directly, because assigning
        /// IsChecked does not raise Checked or Unchecked when the value is unchanged, and the path
        /// controls must still be enabled or disabled to match.
        /// </summary>
        private void SetTerminalFiscalKZSettings()
        {
            cbFiscalSettingsKZOnOff.IsChecked = clientSettings.FiscalKZEnable;
            tbFiscaKZPath.Text = clientSettings.FiscalKZPath;
            if (cbFiscalSettingsKZOnOff.IsChecked == true)
            {
                cbFiscalSettingsKZOnOff_Checked(this, null);
            }
            else
            {
                cbFiscalSettingsKZOnOff_Unchecked(this, null);
            }
        }

        /// <summary>
        /// Uses the Windows Forms file dialog; the first filter entry shows only a file with that
        /// exact name and the second shows any file. Only the text box is updated, and nothing is
        /// stored until apply.
        /// </summary>
        private void FiscaKZPath_Browse(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "ADealer|ADealer.exe|Все файлы|*.*";

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                tbFiscaKZPath.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Clears status 412, then, when enabled, saves the switch and path and starts the
        /// executable with fixed arguments only if no process with the name it checks is running
        /// and the file exists; a missing file sets status 412 again. When disabled, only the
        /// switch is cleared and the stored path is kept. Any exception is swallowed after the
        /// settings have been written.
        /// </summary>
        private void applyFiscalKZSettingsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TerminalStatus.InStatus(412L))
                {
                    TerminalStatus.ClearStatus(412L);
                }

                if (cbFiscalSettingsKZOnOff.IsChecked == true)
                {
                    clientSettings.FiscalKZEnable = true;
                    clientSettings.FiscalKZPath = tbFiscaKZPath.Text;
                    if ((Process.GetProcessesByName("ADealer")).Length == 0)
                    {
                        if (File.Exists(clientSettings.FiscalKZPath))
                            Process.Start(clientSettings.FiscalKZPath, "--jsonrpc --unmanned --noupd");
                        else
                        {
                            TerminalStatus.AddStatus(412L);
                        }
                    }
                }
                else
                {
                    clientSettings.FiscalKZEnable = false;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Enables the path label, text box and browse button together.
        /// </summary>
        private void cbFiscalSettingsKZOnOff_Checked(object sender, RoutedEventArgs e)
        {
            lblFiscalKZPath.IsEnabled = tbFiscaKZPath.IsEnabled = btnFiscaKZPath.IsEnabled = true;
        }

        /// <summary>
        /// Disables the path controls together; the path text stays in the box and in the settings.
        /// </summary>
        private void cbFiscalSettingsKZOnOff_Unchecked(object sender, RoutedEventArgs e)
        {
            lblFiscalKZPath.IsEnabled = tbFiscaKZPath.IsEnabled = btnFiscaKZPath.IsEnabled = false;
        }
        #endregion


    }
}

/*
 * Supplies serial port settings for each device model. The base profile is 9600 baud, 8 data bits,
 * no parity, one stop bit, DTR and RTS off and ASCII. Each device family has a switch that starts
 * from that base and changes only the fields where a model differs. Default builds a fresh
 * PortSettings on every read, so each method edits its own copy and nothing is shared between
 * calls. Any model not named in a switch gets the base profile unchanged.
 */
using System.IO.Ports;
using System.Text;

namespace devices.HardBinding
{
    public static class DefaultSettings
    {
        public static PortSettings Default
        {
            get
            {
                // A new object on every read means that changing the result of one call never
                // affects the values later callers receive.
                return new PortSettings
                {
                    BaudRate = 9600,
                    Parity = Parity.None,
                    StopBits = StopBits.One,
                    RtsEnable = false,
                    DtrEnable = false,
                    Encoding = Encoding.ASCII,
                    DataBits = 8,
                    ParityReplace = 63
                };
            }
        }

        /// <summary>
        /// Bill validators differ from the base only in framing; baud rate, DTR and encoding stay
        /// at the defaults.
        /// </summary>
        public static PortSettings GetValidatorPortSettings(ValidatorModel model)
        {
            switch (model)
            {
                case ValidatorModel.JCM:
                    // Even parity with everything else at the defaults, so the line runs as 9600
                    // baud, 8 data bits, even parity and one stop bit.
                    PortSettings jcmSettings = Default;
                    jcmSettings.Parity = Parity.Even;
                    return jcmSettings;
                case ValidatorModel.NV:
                    // Two stop bits with no parity, so the line runs as 9600 baud, 8 data bits, no
                    // parity and two stop bits.
                    PortSettings nvSettings = Default;
                    nvSettings.StopBits = StopBits.Two;
                    return nvSettings;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// Printers mostly vary in baud rate, DTR and text encoding; only the two models with RTS
        /// change flow-control lines beyond DTR.
        /// </summary>
        public static PortSettings GetPrinterPortSettings(PrinterModel model)
        {
            switch (model)
            {
                // This model, KP312 and CitizenCPP8001 are the only printers that set
                // ParityReplace to 1. They differ only in baud rate: 115200 here and for KP312,
                // 38400 for the Citizen model.
                case PrinterModel.AV268:
                    PortSettings AV268Settings = Default;
                    AV268Settings.BaudRate = 115200;
                    AV268Settings.ParityReplace = 1;
                    return AV268Settings;
                // CBM1000t2, CitizenCST2000 and CitizenPPU231 produce identical settings: 19200
                // baud with DTR on and ASCII.
                case PrinterModel.CBM1000t2:
                    PortSettings CBMSettings = Default;
                    CBMSettings.BaudRate = 19200;
                    CBMSettings.DtrEnable = true;
                    return CBMSettings;
                case PrinterModel.CitizenCPP8001:
                    PortSettings citCPPSettings = Default;
                    citCPPSettings.BaudRate = 38400;
                    citCPPSettings.ParityReplace = 1;
                    return citCPPSettings;
                case PrinterModel.CitizenCST2000:
                    PortSettings citCSTSettings = Default;
                    citCSTSettings.BaudRate = 19200;
                    citCSTSettings.DtrEnable = true;
                    return citCSTSettings;
                case PrinterModel.CitizenPPU231:
                    PortSettings citPPUSettings = Default;
                    citPPUSettings.BaudRate = 19200;
                    citPPUSettings.DtrEnable = true;
                    return citPPUSettings;
                // Same as the other 19200 Citizen models except that text is encoded as
                // Encoding.Unicode, which is UTF-16 little-endian with two bytes per ASCII
                // character.
                case PrinterModel.CitizenPPU700:
                    PortSettings citPPU700Settings = Default;
                    citPPU700Settings.BaudRate = 19200;
                    citPPU700Settings.DtrEnable = true;
                    citPPU700Settings.Encoding = Encoding.Unicode;
                    return citPPU700Settings;
                // Keeps 9600 baud and ASCII; DTR is the only change from the base.
                case PrinterModel.CustomTG2480:
                    PortSettings TG2480Settings = Default;
                    TG2480Settings.DtrEnable = true;
                    return TG2480Settings;
                // Same result as CitizenPPU700: 19200 baud, DTR on and UTF-16 text.
                case PrinterModel.CustomVKP80:
                    PortSettings VKP80Settings = Default;
                    VKP80Settings.BaudRate = 19200;
                    VKP80Settings.DtrEnable = true;
                    VKP80Settings.Encoding = Encoding.Unicode;
                    return VKP80Settings;
                case PrinterModel.KP312:
                    PortSettings kp312Settings = Default;
                    kp312Settings.BaudRate = 115200;
                    kp312Settings.ParityReplace = 1;
                    return kp312Settings;
                // These three models get the base profile exactly, the same as an unlisted model.
                case PrinterModel.StarTSP700:
                    return Default;
                case PrinterModel.StarTSP700II:
                    return Default;
                case PrinterModel.Swecoin2010:
                    return Default;
                // PayVKP, PayPPU and PayCTS produce identical settings: 115200 baud, DTR on and
                // code page 866.
                case PrinterModel.PayVKP:
                    PortSettings payVkpSettings = Default;
                    payVkpSettings.BaudRate = 115200;
                    payVkpSettings.DtrEnable = true;
                    payVkpSettings.Encoding = Encoding.GetEncoding(866);
                    return payVkpSettings;
                case PrinterModel.PayPPU:
                    PortSettings payPpuSettings = Default;
                    payPpuSettings.BaudRate = 115200;
                    payPpuSettings.DtrEnable = true;
                    payPpuSettings.Encoding = Encoding.GetEncoding(866);
                    return payPpuSettings;
                case PrinterModel.PayCTS:
                    PortSettings payCtsSettings = Default;
                    payCtsSettings.BaudRate = 115200;
                    payCtsSettings.DtrEnable = true;
                    payCtsSettings.Encoding = Encoding.GetEncoding(866);
                    return payCtsSettings;
                // Setting Parity.None repeats the base value, so it changes nothing. The real
                // changes are 115200 baud, DTR and code page 1251, and Yarus02K below is
                // identical.
                case PrinterModel.Yarus01K:
                    PortSettings yarusSettings = Default;
                    yarusSettings.BaudRate = 115200;
                    yarusSettings.DtrEnable = true;
                    yarusSettings.Parity = Parity.None;
                    yarusSettings.Encoding = Encoding.GetEncoding(1251);
                    return yarusSettings;
                case PrinterModel.Yarus02K:
                    PortSettings yarus02Kettings = Default;
                    yarus02Kettings.BaudRate = 115200;
                    yarus02Kettings.DtrEnable = true;
                    yarus02Kettings.Parity = Parity.None;
                    yarus02Kettings.Encoding = Encoding.GetEncoding(1251);
                    return yarus02Kettings;
                // The only Strich model at 19200; the Kiosk, Light, Combo and plain FRK variants
                // below all use 115200 with DTR and code page 1251.
                case PrinterModel.StrichMiniFRK:
                    PortSettings StrichMiniFRKSettings = Default;
                    StrichMiniFRKSettings.BaudRate = 19200;
                    StrichMiniFRKSettings.DtrEnable = true;
                    StrichMiniFRKSettings.Encoding = Encoding.GetEncoding(1251);
                    return StrichMiniFRKSettings;
                case PrinterModel.StrichKioskFRK:
                    PortSettings StrichKioskFRKSettings = Default;
                    StrichKioskFRKSettings.BaudRate = 115200;
                    StrichKioskFRKSettings.DtrEnable = true;
                    StrichKioskFRKSettings.Encoding = Encoding.GetEncoding(1251);
                    return StrichKioskFRKSettings;
                case PrinterModel.StrichLightFRK:
                    PortSettings StrichLightFRKSettings = Default;
                    StrichLightFRKSettings.BaudRate = 115200;
                    StrichLightFRKSettings.DtrEnable = true;
                    StrichLightFRKSettings.Encoding = Encoding.GetEncoding(1251);
                    return StrichLightFRKSettings;
                case PrinterModel.StrichComboFRK:
                    PortSettings StrichComboFRKSettings = Default;
                    StrichComboFRKSettings.BaudRate = 115200;
                    StrichComboFRKSettings.DtrEnable = true;
                    StrichComboFRKSettings.Encoding = Encoding.GetEncoding(1251);
                    return StrichComboFRKSettings;
                case PrinterModel.StrichFRK:
                    PortSettings StrichFRKSettings = Default;
                    StrichFRKSettings.BaudRate = 115200;
                    StrichFRKSettings.DtrEnable = true;
                    StrichFRKSettings.Encoding = Encoding.GetEncoding(1251);
                    return StrichFRKSettings;
                // One of two printers that raise RTS as well as DTR; Wpk833 below produces exactly
                // the same settings.
                case PrinterModel.EpsonEUT422:
                    PortSettings EpsonEUT422Settings = Default;
                    EpsonEUT422Settings.BaudRate = 19200;
                    EpsonEUT422Settings.DtrEnable = true;
                    EpsonEUT422Settings.RtsEnable = true;
                    EpsonEUT422Settings.Parity = Parity.None;
                    EpsonEUT422Settings.Encoding = Encoding.GetEncoding(866);
                    return EpsonEUT422Settings;
                // The only model at 57600 baud, with DTR on and code page 1251.
                case PrinterModel.MStarTK:
                    PortSettings MStarTKSettings = Default;
                    MStarTKSettings.BaudRate = 57600;
                    MStarTKSettings.DtrEnable = true;
                    MStarTKSettings.Encoding = Encoding.GetEncoding(1251);
                    return MStarTKSettings;
                case PrinterModel.Wpk833:
                    PortSettings Wpk833Settings = Default;
                    Wpk833Settings.BaudRate = 19200;
                    Wpk833Settings.DtrEnable = true;
                    Wpk833Settings.RtsEnable = true;
                    Wpk833Settings.Parity = Parity.None;
                    Wpk833Settings.Encoding = Encoding.GetEncoding(866);
                    return Wpk833Settings;
                // The baud rate, parity and stop bit lines repeat the base values. The effective
                // differences are DTR on and code page 866.
                case PrinterModel.IskraPrim:
                    PortSettings IskraPrimSettings = Default;
                    IskraPrimSettings.BaudRate = 9600;
                    IskraPrimSettings.DtrEnable = true;
                    IskraPrimSettings.Parity = Parity.None;
                    IskraPrimSettings.StopBits = StopBits.One;
                    IskraPrimSettings.Encoding = Encoding.GetEncoding(866);
                    return IskraPrimSettings;
                // 115200 baud and code page 866 with DTR left off, unlike the other 115200 code
                // page 866 printers, which turn DTR on.
                case PrinterModel.TerminalFA:
                    PortSettings TerminalFASettings = Default;
                    TerminalFASettings.BaudRate = 115200;
                    TerminalFASettings.Parity = Parity.None;
                    TerminalFASettings.StopBits = StopBits.One;
                    TerminalFASettings.Encoding = Encoding.GetEncoding(866);
                    return TerminalFASettings;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// Coin acceptors: only EU9 ends up different from the base.
        /// </summary>
        public static PortSettings GetCoinSolvePortSettings(CoinSolveModel model)
        {
            switch (model)
            {
                case CoinSolveModel.EU2:
                    return Default;
                case CoinSolveModel.EU9:
                    PortSettings eu9Settings = Default;
                    // 19200 baud with DTR on; the parity line repeats the base value.
                    eu9Settings.BaudRate = 19200;
                    eu9Settings.Parity = Parity.None;
                    eu9Settings.DtrEnable = true;
                    return eu9Settings;
                case CoinSolveModel.NRI13:
                    // Every value set here equals the base, so the result matches Default;
                    // Microcoin and SCA1 below behave the same way.
                    PortSettings nrii13Settings = Default;
                    nrii13Settings.BaudRate = 9600;
                    nrii13Settings.Parity = Parity.None;
                    nrii13Settings.StopBits = StopBits.One;
                    nrii13Settings.DtrEnable = false;
                    return nrii13Settings;
                case CoinSolveModel.Microcoin:
                    PortSettings microcoin = Default;
                    microcoin.BaudRate = 9600;
                    microcoin.Parity = Parity.None;
                    microcoin.StopBits = StopBits.One;
                    microcoin.DtrEnable = false;
                    return microcoin;
                case CoinSolveModel.SCA1:
                    PortSettings sca1 = Default;
                    sca1.BaudRate = 9600;
                    sca1.Parity = Parity.None;
                    sca1.StopBits = StopBits.One;
                    sca1.DtrEnable = false;
                    return sca1;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// Every watchdog model, VELRELIN1 included, uses Default.
        /// </summary>
        public static PortSettings GetWatchDogPortSettings(WatchDogModel model)
        {
            switch (model)
            {
                case WatchDogModel.VELRELIN1:
                    return Default;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// MKII differs from the base only in running at 19200 baud.
        /// </summary>
        public static PortSettings GetHopperPortSettings(HopperModel model)
        {
            switch (model)
            {
                case HopperModel.MKII:
                    PortSettings mk2 = Default;
                    mk2.BaudRate = 19200;
                    return mk2;
                default:
                    return Default;
            }
        }

        /// <summary>
        /// Both listed models and the default case return the base profile unchanged.
        /// </summary>
        public static PortSettings GetDispenserPortSettings(DispenserModel model)
        {
            switch (model)
            {
                case DispenserModel.LCDM1000:
                    PortSettings lcdm1000 = Default;
                    return lcdm1000;
                case DispenserModel.LCDM2000:
                    PortSettings lcdm2000 = Default;
                    return lcdm2000;
                default:
                    return Default;
            }
        }
    }
}

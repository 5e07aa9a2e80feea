using System;

namespace pelranix
{
    /// <summary>Настройки терминала, которые читает и меняет программа киоска (тот же config\settings.xml)</summary>
    public partial class ClientSettings
    {
        public bool After72TaskAdv { get { return Get("After72TaskAdv", false); } set { Set("After72TaskAdv", value); } }
        public bool BdpnOnlineEnable { get { return Get("BdpnOnlineEnable", false); } set { Set("BdpnOnlineEnable", value); } }
        public bool BestTariffIsOn { get { return Get("BestTariffIsOn", false); } set { Set("BestTariffIsOn", value); } }
        public bool ChurchVisibility { get { return Get("ChurchVisibility", false); } set { Set("ChurchVisibility", value); } }
        public bool IsArtexBrunch { get { return Get("IsArtexBrunch", false); } set { Set("IsArtexBrunch", value); } }
        public bool IsDesKey { get { return Get("IsDesKey", false); } set { Set("IsDesKey", value); } }
        public bool IsFirmwareDelayed { get { return Get("IsFirmwareDelayed", false); } set { Set("IsFirmwareDelayed", value); } }
        public bool IsKitCyberPlatBrunch { get { return Get("IsKitCyberPlatBrunch", false); } set { Set("IsKitCyberPlatBrunch", value); } }
        public bool LegalSupport { get { return Get("LegalSupport", false); } set { Set("LegalSupport", value); } }
        public bool MenuOnAlt { get { return Get("MenuOnAlt", false); } set { Set("MenuOnAlt", value); } }
        public bool NoDevice { get { return Get("NoDevice", false); } set { Set("NoDevice", value); } }
        public bool ObmenoOnlineCheckNumber { get { return Get("ObmenoOnlineCheckNumber", false); } set { Set("ObmenoOnlineCheckNumber", value); } }
        public bool PaymentForTerminal { get { return Get("PaymentForTerminal", false); } set { Set("PaymentForTerminal", value); } }
        public bool PrtWin { get { return Get("PrtWin", false); } set { Set("PrtWin", value); } }
        public bool PrtWinEpson { get { return Get("PrtWinEpson", false); } set { Set("PrtWinEpson", value); } }
        public bool QiwiPredprocessing { get { return Get("QiwiPredprocessing", false); } set { Set("QiwiPredprocessing", value); } }
        public bool RequaredAdvCopy { get { return Get("RequaredAdvCopy", false); } set { Set("RequaredAdvCopy", value); } }
        public bool ShowAnimation { get { return Get("ShowAnimation", false); } set { Set("ShowAnimation", value); } }
        public bool SlotLotoToContact { get { return Get("SlotLotoToContact", false); } set { Set("SlotLotoToContact", value); } }
        public bool SlotLotoToPhone { get { return Get("SlotLotoToPhone", false); } set { Set("SlotLotoToPhone", value); } }
        public bool STVisibility { get { return Get("STVisibility", false); } set { Set("STVisibility", value); } }
        public int BdpnDownloadCount { get { return Get("BdpnDownloadCount", 0); } set { Set("BdpnDownloadCount", value); } }
        public int MaxTerminalPaymentSumm { get { return Get("MaxTerminalPaymentSumm", 0); } set { Set("MaxTerminalPaymentSumm", value); } }
        public int ResetCountToday { get { return Get("ResetCountToday", 0); } set { Set("ResetCountToday", value); } }
        public int ThirdButtonCurrent { get { return Get("ThirdButtonCurrent", 0); } set { Set("ThirdButtonCurrent", value); } }
        public long NPaymentAction { get { return Get("NPaymentAction", 0L); } set { Set("NPaymentAction", value); } }
        public long Region { get { return Get("Region", 0L); } set { Set("Region", value); } }
        public string AdressLS { get { return Get("AdressLS", string.Empty); } set { Set("AdressLS", value); } }
        public string AdvertisingGUID { get { return Get("AdvertisingGUID", string.Empty); } set { Set("AdvertisingGUID", value); } }
        /// <summary>Адреса процессингового сервера через ';' (первый - основной), например http://127.0.0.1:8083/service.svc</summary>
        public string RouterServices { get { return Get("RouterServices", string.Empty); } set { Set("RouterServices", value); } }
        public string City { get { return Get("City", string.Empty); } set { Set("City", value); } }
        /// <summary>Почтовый ящик и пароль, с которых уходят логи терминала на email</summary>
        public string LogsMailLogin { get { return Get("LogsMailLogin", string.Empty); } }
        public string LogsMailPassword { get { return Get("LogsMailPassword", string.Empty); } }
        public string FirmwareName { get { return Get("FirmwareName", string.Empty); } set { Set("FirmwareName", value); } }
        public string PinPadPort { get { return Get("PinPadPort", string.Empty); } set { Set("PinPadPort", value); } }
        public string SixthProvider { get { return Get("SixthProvider", string.Empty); } set { Set("SixthProvider", value); } }
        public string VELRELINServiceForVtb { get { return Get("VELRELINServiceForVtb", string.Empty); } set { Set("VELRELINServiceForVtb", value); } }
        public DateTime LastBdpnFail { get { return Get("LastBdpnFail", DateTime.MinValue); } set { Set("LastBdpnFail", value); } }
        public DateTime LastBdpnUpdate { get { return Get("LastBdpnUpdate", DateTime.MinValue); } set { Set("LastBdpnUpdate", value); } }
        public DateTime LastReset { get { return Get("LastReset", DateTime.MinValue); } set { Set("LastReset", value); } }
        public TimeSpan ServerTimeDifference { get { return TimeSpan.Parse(Get("ServerTimeDifference", "00:00:00")); } set { Set("ServerTimeDifference", value.ToString()); } }

        /// <summary>Номер темы интерфейса (значение Theme); null - тема не выбрана, работает тема по умолчанию</summary>
        public int? CurrentInterfaceTheme
        {
            get { int theme = Get("CurrentInterfaceTheme", int.MinValue); return theme == int.MinValue ? (int?)null : theme; }
            set { Set("CurrentInterfaceTheme", value.HasValue ? value.Value.ToString() : string.Empty); }
        }
    }
}

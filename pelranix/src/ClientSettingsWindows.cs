using System;
using pelranix.Enums;

namespace pelranix
{
    /// <summary>Настройки терминала, которые меняют сервисные окна (тот же config\settings.xml)</summary>
    public partial class ClientSettings
    {
        public bool AutoCashOut { get { return Get("AutoCashOut", false); } set { Set("AutoCashOut", value); } }
        public bool AutoResetComputer { get { return Get("AutoResetComputer", false); } set { Set("AutoResetComputer", value); } }
        public bool AutoScrollingLog { get { return Get("AutoScrollingLog", false); } set { Set("AutoScrollingLog", value); } }
        public bool CommercialOffer { get { return Get("CommercialOffer", false); } set { Set("CommercialOffer", value); } }
        public bool DoTurnOff { get { return Get("DoTurnOff", false); } set { Set("DoTurnOff", value); } }
        public bool EnableCards { get { return Get("EnableCards", false); } set { Set("EnableCards", value); } }
        public bool FiscalBuffer { get { return Get("FiscalBuffer", false); } set { Set("FiscalBuffer", value); } }
        public bool FiscalKZEnable { get { return Get("FiscalKZEnable", false); } set { Set("FiscalKZEnable", value); } }
        public bool HardSetDevices { get { return Get("HardSetDevices", false); } set { Set("HardSetDevices", value); } }
        public bool HideBlockedProviders { get { return Get("HideBlockedProviders", false); } set { Set("HideBlockedProviders", value); } }
        public bool HolidayDesignEnable { get { return Get("HolidayDesignEnable", false); } set { Set("HolidayDesignEnable", value); } }
        public bool IsFiscal { get { return Get("IsFiscal", false); } set { Set("IsFiscal", value); } }
        public bool IsWorkPrintTroubles { get { return Get("IsWorkPrintTroubles", false); } set { Set("IsWorkPrintTroubles", value); } }
        public bool KeyboardNoAnimation { get { return Get("KeyboardNoAnimation", false); } set { Set("KeyboardNoAnimation", value); } }
        public bool KeyboardNoSound { get { return Get("KeyboardNoSound", false); } set { Set("KeyboardNoSound", value); } }
        public bool LongCheck { get { return Get("LongCheck", false); } set { Set("LongCheck", value); } }
        public bool MaxPriorityProcess { get { return Get("MaxPriorityProcess", false); } set { Set("MaxPriorityProcess", value); } }
        public bool MaxPriorityUIThread { get { return Get("MaxPriorityUIThread", false); } set { Set("MaxPriorityUIThread", value); } }
        public bool NoUpdatePictures { get { return Get("NoUpdatePictures", false); } set { Set("NoUpdatePictures", value); } }
        public bool NoWorkPayment { get { return Get("NoWorkPayment", false); } set { Set("NoWorkPayment", value); } }
        public bool NoWorkPing { get { return Get("NoWorkPing", false); } set { Set("NoWorkPing", value); } }
        public bool NoWorkPrinter { get { return Get("NoWorkPrinter", false); } set { Set("NoWorkPrinter", value); } }
        public bool PrepareTOP5 { get { return Get("PrepareTOP5", false); } set { Set("PrepareTOP5", value); } }
        public bool ShortCheck { get { return Get("ShortCheck", false); } set { Set("ShortCheck", value); } }
        public bool ShowAmountTo { get { return Get("ShowAmountTo", false); } set { Set("ShowAmountTo", value); } }
        public bool ShowCommission { get { return Get("ShowCommission", false); } set { Set("ShowCommission", value); } }
        public bool ShowWeather { get { return Get("ShowWeather", false); } set { Set("ShowWeather", value); } }
        public bool SortProviders { get { return Get("SortProviders", false); } set { Set("SortProviders", value); } }
        public bool TurnOffNextDay { get { return Get("TurnOffNextDay", false); } set { Set("TurnOffNextDay", value); } }
        public bool UseCheckCounter { get { return Get("UseCheckCounter", false); } set { Set("UseCheckCounter", value); } }
        public bool UseDoubleCut { get { return Get("UseDoubleCut", false); } set { Set("UseDoubleCut", value); } }
        public bool UseFiscalRules { get { return Get("UseFiscalRules", false); } set { Set("UseFiscalRules", value); } }
        public bool UseRetractor { get { return Get("UseRetractor", false); } set { Set("UseRetractor", value); } }
        public bool ValidatorSettingsIsSet { get { return Get("ValidatorSettingsIsSet", false); } set { Set("ValidatorSettingsIsSet", value); } }
        public bool WatchDog { get { return Get("WatchDog", false); } set { Set("WatchDog", value); } }
        public bool ZReportSchedule { get { return Get("ZReportSchedule", false); } set { Set("ZReportSchedule", value); } }
        public int BankIncassation { get { return Get("BankIncassation", 0); } set { Set("BankIncassation", value); } }
        public int PinPad { get { return Get("PinPad", 0); } set { Set("PinPad", value); } }
        public int PrintEmptyLine { get { return Get("PrintEmptyLine", 0); } set { Set("PrintEmptyLine", value); } }
        public int PupsMaxPaymentSum { get { return Get("PupsMaxPaymentSum", 0); } set { Set("PupsMaxPaymentSum", value); } }
        public int PupsPaymentCount { get { return Get("PupsPaymentCount", 0); } set { Set("PupsPaymentCount", value); } }
        public int RetractorTime { get { return Get("RetractorTime", 0); } set { Set("RetractorTime", value); } }
        public int ZReportTime { get { return Get("ZReportTime", 0); } set { Set("ZReportTime", value); } }
        public string FiscalKZPath { get { return Get("FiscalKZPath", string.Empty); } set { Set("FiscalKZPath", value); } }
        public string IngenicoPort { get { return Get("IngenicoPort", string.Empty); } set { Set("IngenicoPort", value); } }
        public TimeSpan TurnOffBegin { get { return TimeSpan.Parse(Get("TurnOffBegin", "00:00:00")); } set { Set("TurnOffBegin", value.ToString()); } }
        public TimeSpan TurnOffEnd { get { return TimeSpan.Parse(Get("TurnOffEnd", "00:00:00")); } set { Set("TurnOffEnd", value.ToString()); } }
        public IntegratorWorkMode103 IntegratorWorkMode { get { return (IntegratorWorkMode103)Enum.Parse(typeof(IntegratorWorkMode103), Get("IntegratorWorkMode", "Normal")); } set { Set("IntegratorWorkMode", value.ToString()); } }
        public PaymentFiscalizationMode RealFiscalizationMode { get { return (PaymentFiscalizationMode)Enum.Parse(typeof(PaymentFiscalizationMode), Get("RealFiscalizationMode", "NA")); } set { Set("RealFiscalizationMode", value.ToString()); } }
    }
}

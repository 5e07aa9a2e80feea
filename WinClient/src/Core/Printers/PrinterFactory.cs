using devices;

namespace WinClient.Core.Printers
{
    /// <summary>
    /// Драйвер термопринтера или фискального регистратора по типу из настроек (devices.Printers)
    /// на заданном COM-порту. Для типа, у которого нет драйвера, возвращает null.
    /// </summary>
    public static class PrinterFactory
    {
        public static IPrinter GetPrinter(devices.Printers printerType, string port)
        {
            switch (printerType)
            {
                case devices.Printers.AV268:
                    return new AV268(port);
                case devices.Printers.CBM1000t2:
                    return new CBM1000t2(port);
                case devices.Printers.CitizenCST2000:
                    return new CitizenCST2000(port);
                case devices.Printers.CitizenPPU231:
                    return new CitizenPPU231(port);
                case devices.Printers.CitizenPPU700:
                    return new CitizenPPU700(port, new pelranix.ClientSettings());
                case devices.Printers.CustomTG2480:
                    return new CustomTG2480(port);
                case devices.Printers.CustomVKP80:
                    return new CustomVKP80_TM(port);
                case devices.Printers.KP312:
                    return new KP312(port);
                case devices.Printers.StarTSP700:
                    return new StarTSP700(port, new pelranix.ClientSettings());
                case devices.Printers.StarTSP700II:
                    return new StarTSP700II(port, new pelranix.ClientSettings());
                case devices.Printers.Swecoin2010:
                    return new Swecoin2010(port);
                case devices.Printers.PayVKP80K:
                    return new PayVKP80K(port);
                case devices.Printers.PayPPU700K:
                    return new PayPPU700K(port);
                case devices.Printers.PayCTS2000K:
                    return new PayCTS2000K(port);
                case devices.Printers.FPrint55K:
                    return new FPrint55K(port);
                case devices.Printers.ShtrichMiniFRK:
                    return new StrichMiniFRK(port);
                case devices.Printers.ShtrichComboFRK:
                    return new StrichComboFRK(port);
                case devices.Printers.ShtrichKioskFRK:
                    return new StrichKioskFRK(port);
                case devices.Printers.Yarus01K:
                    return new Yarus01K(port);
                case devices.Printers.Yarus02K:
                    return new Yarus02K(port);
                default:
                    pelranix.Logs.AddToProgrammerLog("Нет драйвера для принтера " + printerType);
                    return null;
            }
        }
    }
}

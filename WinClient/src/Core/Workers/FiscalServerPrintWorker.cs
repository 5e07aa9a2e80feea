using System;
using ClientServer;
using devices;
using pelranix.Fiscal;
using WinClient.Core.Exceptions;
using WinClient.Core.Printers;

namespace WinClient.Core.Workers
{
    /// <summary>
    /// Печатает чек платежа с реквизитами, полученными от фискального сервера: текст чека и
    /// фискальный блок по шаблону принтера (Fiscalization). Печатает термопринтер из настроек,
    /// иначе фискальный регистратор.
    /// </summary>
    public class FiscalServerPrintWorker : PrinterWorker
    {
        public FiscalContext FiscalPayment { get; set; }

        public Fiscalization Fiscalization { get; set; }

        protected override string ErrorMessage
        {
            get { return "Ошибка печати чека с фискального сервера"; }
        }

        protected override void ExecuteInternal()
        {
            if (FiscalPayment == null)
                throw new ServiceException("Нет реквизитов фискального чека");
            if (Fiscalization == null)
                throw new ServiceException("Нет шаблонов фискального чека");

            string textCheck = GetTextCheck();
            Helpers.ClientSettings settings = new Helpers.ClientSettings();
            IPrinter printer = settings.IsEnableThermoPrinter
                ? PrinterFactory.GetPrinter((devices.Printers)settings.DefaultThermoPrinter, settings.DefaultThermoPrinterPort)
                : GlobalApp.FR;
            try
            {
                IFakeFiscalPrinter fakeFiscal = printer as IFakeFiscalPrinter;
                if (fakeFiscal == null || fakeFiscal.Protocol == null)
                    throw new ServiceException("Принтер не поддерживает печать фискального чека");

                IFakeFiscalCommandBuilder builder = GetBuilder(printer, fakeFiscal.Protocol);
                fakeFiscal.SendCustomCharsToPrinter(builder.GetLoadCustomCharsCommand());
                fakeFiscal.PrintFakeFiscal(builder.GetTotalPrintCommand(textCheck, FiscalPayment));
            }
            finally
            {
                // порт термопринтера освобождаем сразу, регистратор общий
                if (settings.IsEnableThermoPrinter && printer is IDisposable)
                    ((IDisposable)printer).Dispose();
            }
        }

        private IFakeFiscalCommandBuilder GetBuilder(IPrinter printer, devices.Protocols.IPrinterProtocol protocol)
        {
            if (printer is AV268)
                return new AV268FakeFiscal_CommandBuilder(protocol, Fiscalization);
            if (printer is CitizenPPU700)
                return new CitizenPPU700FakeFiscal_CommandBuilder(protocol, Fiscalization);
            if (printer is CitizenCST2000)
                return new Citizen2000FakeFiscal_CommandBuilder(protocol, Fiscalization);
            if (printer is StarTSP700 || printer is StarTSP700II)
                return new StarFakeFiscal_CommandBuilder(protocol, Fiscalization);
            return new OtherFakeFiscal_CommandBuilder(protocol, Fiscalization);
        }
    }
}

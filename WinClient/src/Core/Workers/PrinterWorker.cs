/*
 * Prints a receipt for one payment. GetTextCheck builds the text from Payment, so Payment must be
 * set before Execute. ExecuteInternal then sends the text to one output picked from client
 * settings, checked in this order: the Windows printer, a thermo printer on a port, then the
 * fiscal printer. If none of the three is enabled, nothing is printed and no error is raised.
 * PreviewWorker swaps in only the text and reuses the same output path.
 */
using System;
using pelranix;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.Core.Exceptions;
using WinClient.Core.Printers;
using devices;
using ClientServer;
using ClientSettings = WinClient.Helpers.ClientSettings;
namespace WinClient.Core.Workers
{
    /// <summary>
    /// Воркер печати
    /// </summary>
    public class PrinterWorker : AbstractWorker
    {
        /// <summary>
        /// Created once per worker; its flags and printer settings choose the output in
        /// ExecuteInternal.
        /// </summary>
        private ClientSettings clientSettings;

        public PaymentDto Payment { get; set; }

        protected override string ErrorMessage
        {
            get
            {
                // Shown by the message box in ExecuteInternal and used by AbstractWorker.Execute
                // for unexpected errors.
                return "Не удалось напечатать чек";
            }
        }

        public PrinterWorker()
            : base()
        {
            clientSettings = new ClientSettings();
        }

        protected override void ExecuteInternal()
        {
            // Built outside the try block, so a failure here reaches AbstractWorker.Execute and
            // becomes a failed ActionResult rather than a message box.
            String textCheck = GetTextCheck();

            try
            {
                if (clientSettings.IsEnableWinPrinter)
                {
                    Printer printer = new Printer();
                    printer.PrinterName = clientSettings.DefaultWinPrinter;

                    printer.Print(textCheck);
                }
                else if (clientSettings.IsEnableThermoPrinter)
                {
                    // The stored setting is cast to the devices.Printers enum, which
                    // PrinterFactory uses to pick the device class.
                    devices.Printers printerType = (devices.Printers)clientSettings.DefaultThermoPrinter;

                    IPrinter printer = PrinterFactory.GetPrinter(printerType, clientSettings.DefaultThermoPrinterPort);

                    if (printer != null)
                    {
                        try
                        {
                            printer.Print(textCheck);
                        }
                        finally
                        {
                            // Runs in finally, so a COM-port printer releases its port even when
                            // Print throws.
                            ComPortDevice comPort = printer as ComPortDevice;
                            if (comPort != null)
                            {
                                comPort.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // This exception falls into the general catch below, so it is logged and
                        // shown to the user.
                        throw new Exception("Не удалось инициализировать принтер");
                    }
                }
                else if (clientSettings.IsFiscal)
                {
                    // The shared fiscal printer is used as is and not disposed here, because this
                    // worker did not create it.
                    devices.IFiscalPrinter printer = GlobalApp.FR;

                    if (printer != null)
                    {
                        printer.Print(textCheck);
                    }
                    else
                    {
                        throw new Exception("Не удалось инициализировать принтер");
                    }
                }
            }
            catch (FailedCreateReportException)
            {
            }
            catch (DataLayerException ex)
            {
                // Data-layer errors are only logged, with no message box.
                Logs.AddToExceptionLog("Печатный воркер", ex);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Печатный воркер", ex);
                MessageBoxHelper.ShowErrorMessage(ErrorMessage);
            }
        }

        protected virtual String GetTextCheck()
        {
            // The provider is looked up by the payment's service ID, and its Label goes on the
            // receipt.
            ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(Payment.ServiceID);
            Int64 transactionNumber = Payment.TransactionNumber;

            // The numbers are passed as strings, and the literal flags and numbers after the
            // address fields are the same for every receipt. A null or empty support phone is
            // passed as an empty string.
            String checkText = pelranix.ChecksAndText.GetCheckText(Payment.TransactionNumber.ToString(),
                Payment.ReceiptNumber.ToString(),
                 Payment.ReceiptDateTime,
                 Payment.AmountFrom,
                 Payment.AmountTo,
                 Payment.AccountNumber,
                pelranix.PersonData.Data.Terminal_id.ToString(),
                provider.Label,
                AgentDetailsHelper.PerformerName,
                AgentDetailsHelper.PerformerTynName,
                AgentDetailsHelper.OwnerPhoneName,
                AgentDetailsHelper.AddressName,
                AgentDetailsHelper.AddCheckTextName,
                false, false,
                Country.kz,
                0,
                null,
                1,
                string.IsNullOrEmpty(AgentDetailsHelper.SupportPhoneName) ? string.Empty : AgentDetailsHelper.SupportPhoneName,
                CustomProviderHelper.GetCustomProviderTextCheck(provider, Payment.AccountNumber));

            return checkText;
        }
    }
    /// <summary>
    /// Печать странички превью
    /// </summary>
    public class PreviewWorker : PrinterWorker
    {
        /// <summary>
        /// The preview text leaves out the transaction number, receipt number and date, which a
        /// payment does not have before it is made.
        /// </summary>
        protected override String GetTextCheck()
        {
            ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(Payment.ServiceID);

            String checkText = PreviewCheckCreator.GetText(Payment.AmountFrom, Payment.AmountTo,
                Payment.AccountNumber,
                    pelranix.PersonData.Data.Terminal_id.ToString(),
                    provider.Label,
                    AgentDetailsHelper.PerformerName,
                    AgentDetailsHelper.PerformerTynName,
                    CustomProviderHelper.GetCustomProviderTextCheck(provider, Payment.AccountNumber));

            return checkText;
        }

    }
}

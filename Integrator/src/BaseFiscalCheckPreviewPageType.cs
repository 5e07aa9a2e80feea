/*
 * Drives the screen shown after a payment is taken and before fiscalization. Setup copies the
 * current account and sum onto the page and plays a sound. DownloadComplete stops the validator,
 * accepts the payment and prints a preview receipt, and leaving the page disposes it.
 * DownloadComplete also stores CurrentFiscalPaymentSum, which CheckAndSendFiscalPayment sends to
 * the fiscal server in Online mode and then clears. Subclasses supply Handle, which decides the
 * next page.
 */
using System;
using pelranix;
using pelranix.Incomplete;

namespace Integrator
{
    public abstract class BaseFiscalCheckPreviewPageType<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, Pages.IFiscalCheckPreviewPage, new()
    {
        protected BaseFiscalCheckPreviewPageType(App app)
            : base(app)
        {
            Page = new T();
            // Any active incomplete payment is cleared as soon as this page type is built, before
            // Inicialize or DownloadComplete run.
            IncompletePaymentWrapper.ClearActivePayment();
        }

        public override void Inicialize()
        {
            try
            {
                PlaySound("PaymentAccept.wav");
                // Page is created in the constructor as T, which must implement
                // IFiscalCheckPreviewPage, so this cast holds. Any exception here, including one
                // from the sound, is only logged and the page stays shown.
                var page = (Pages.IFiscalCheckPreviewPage)Page;
                if (page != null)
                {
                    page.AccountNumber = Application.CurrentAccountNumber;
                    page.CurrentSumm = Application.CurrentPaymentSum;
                    page.CurrentSummEPM = Application.CurrentPaymentSum;
                    // TimeOnPage is fixed at 15 below, and that value is what the page receives.
                    page.SetTimeOnPage(TimeOnPage);
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }

        }

        public override void DownloadComplete()
        {
            // The validator is stopped in its own try, so a failure there is logged and does not
            // prevent the payment from being accepted below.
            try
            {
                Application.DesactivateValidator();
            }
            catch
            {
                Logs.AddToProgrammerLog("BaseFiscalCheckPreviewPageType; DesactivateValidator error");
            }

            try
            {

                // Recorded before Payment_Accept, so the sum is already stored for
                // CheckAndSendFiscalPayment even if acceptance or receipt printing throws.
                Application.CurrentFiscalPaymentSum = (decimal)Application.CurrentPaymentSum;

                decimal fromSumm, toSumm;
                string serviceID, accountNumber;
                // fromSumm and toSumm come back from Payment_Accept. The receipt below prints them
                // as the paid sum and the forwarded sum, together with the returned service and
                // account.
                Application.Payment_Accept(out fromSumm, out toSumm, out serviceID, out accountNumber);
                // When no printer is attached, no receipt text is built or stored.
                if (Application.PrinterForMainForm != null)
                {
                    try
                    {
                        string Text = String.Empty;
                        decimal sumToPay = fromSumm;
                        decimal sumToInternet = toSumm;
                        // For a white-listed service both receipt sums are the paid sum. For
                        // example, fromSumm 100 and toSumm 97 print as 100 and 100, while any
                        // other service prints 100 and 97.
                        if (BlackAndWhiteLists.ExistsInWhiteList(serviceID)) sumToInternet = sumToPay;

                        // SupportPhone is the only agent detail checked with ContainsKey first,
                        // and the others are read by key directly. An exception while building or
                        // printing is logged by the catch below and never reaches the outer
                        // handler.
                        Text = ChecksAndText.GetCheckText(
                        TerminalData.Data.Last_transaction.ToString(),
                        TerminalData.Data.Last_receipt.ToString(),
                        DateTime.Now,
                        sumToPay,
                        sumToInternet,
                        serviceID,
                        PersonData.Data.Terminal_id.ToString(),
                        accountNumber,
                        Application.AgentDetailsDictionary["Performer"],
                        Application.AgentDetailsDictionary["Performer_TYN"],
                        Application.AgentDetailsDictionary["Owner_Phone"],
                        Application.AgentDetailsDictionary["Address"],
                        Application.AgentDetailsDictionary["AddCheckText"],
                        Application.clientsettings.ShortCheck,
                        Application.clientsettings.LongCheck,
                        ClientServer.Country.Russia,
                        Application.clientsettings.PrintEmptyLine,
                        Application.clientsettings.CurrentInterfaceTheme,
                        Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                        Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                        null,
                        "Default",
                        "Default",
                        false,
                        "",
                        false);

                        // The plain receipt text is kept on the application. Only the printed copy
                        // carries the FiscalPreviewText prefix.
                        Application.CurrentNonFiscalCheckText = Text;

                        Application.AsyncPrint(ChecksAndText.FiscalPreviewText + Text);

                    }
                    catch (Exception ex)
                    {
                        Logs.AddToProgrammerLog("Текст чека не сформирован");
                        Logs.AddToExceptionLog(ex);
                    }
                }


            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("BaseFiscalCheckPreviewPageType; Payment_Accept error");
                Logs.AddToExceptionLog(ex);
            }
        }

        public override void BeforeNavigateOnNextPage()
        {

            // Only pages that implement IDisposable are disposed; any other page is left as it is.
            IDisposable toDispose = Page as IDisposable;
            if (toDispose != null)
            {
                toDispose.Dispose();
            }
        }

        /// <summary>
        /// Returns true only when a fiscal server is configured and its mode is Online. No server,
        /// or any other mode, gives false.
        /// </summary>
        protected bool IsFiscalizationRequired()
        {
            if (FiscalizationSettingsManager.Instance.IsFiscalServerExists)
            {
                FiscalServerParams fiscalServerParams = FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer;

                if (fiscalServerParams.Mode == FiscalTerminalMode.Online)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same Online-mode test as IsFiscalizationRequired. It then sends the
        /// CurrentFiscalPaymentSum stored by DownloadComplete, with false as the second argument.
        /// </summary>
        protected void CheckAndSendFiscalPayment()
        {
            if (FiscalizationSettingsManager.Instance.IsFiscalServerExists
                    && FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer.Mode == FiscalTerminalMode.Online)
            {
                // A zero sum is not sent; it is only logged.
                if (Application.CurrentFiscalPaymentSum != 0)
                {
                    Application.GetFiscalPaymentDataOnline(Application.CurrentFiscalPaymentSum, false);
                }
                else
                {
                    Logs.AddToProgrammerLog("Сумма фискального платежа = 0 !!!");

                }
            }

            // Runs in every case, including when there is no fiscal server or the sum is zero, so
            // each call ends by clearing the current fiscal payment.
            Application.ClearCurrentFiscalPayment();
        }

        /// <summary>
        /// Inicialize passes this fixed value to the page through SetTimeOnPage.
        /// </summary>
        public int TimeOnPage { get { return 15; } }
        public bool MayBeRefresh { get { return true; } }

        public abstract void Handle();
    }
}

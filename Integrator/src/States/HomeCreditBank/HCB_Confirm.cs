/*
 * Confirmation state for the Home Credit Bank banner. When it initializes with a nonzero inserted
 * amount, it records signed payments, prints a receipt and calls the terminal counter increments.
 * It reads all inputs from the static HCBGlobalValues filled by earlier HCB states, and it writes
 * City there itself. The amount is split against the provider's MinPaymentSumm. Above it, the
 * minimum goes to the application and the rest to the phone; below it, everything goes to the
 * phone; at exactly the minimum, everything goes to the application. Any control button or auto
 * refresh returns to the index the HCB flow started from.
 */
using System;
using pelranix;
using Pages.Banner.HomeCreditBank.Helpers;
using Integrator.States.HomeCreditBank;
using ClientServer;
using System.Windows;
using System.Windows.Media.Animation;
using devices;
using System.ServiceModel;
using Integrator.States.SollaTro;
using Pages.Banner.HomeCreditBank;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_Confirm : BasePageType<ConfirmPage>, IAutoRefresh
    {
        public HCB_Confirm(App app)
            : base(app)
        {
            Page = new ConfirmPage();
            Page.onControlButtonClick +=new Action<ControlButton>(Page_onControlButtonClick);
            // City is copied from client settings into the shared HCB values as soon as the state
            // is constructed, before Inicialize runs.
            HCBGlobalValues.City = app.clientsettings.City;
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            // Every control button, whatever its value, leads to Handle.
            Handle();
        }

        public override void Inicialize()
        {
            // A zero amount skips all payment, receipt and counter work, leaving only the page on
            // screen.
            if (HCBGlobalValues.AmountFrom != 0)
            {
                // Increment is called before the first payment is built, and the payments below
                // read Last_transaction and Last_receipt after this call.
                TerminalData.Data.Increment();
                string ProviderID = string.Empty;
                // Whenever RecognizeNumber returns false, ProviderID is set to the literal "1",
                // whatever the out value was. ProviderID is used only by the payments addressed to
                // the phone.
                if (!Application.RecognizeNumber(HCBGlobalValues.Phone, out ProviderID))
                    ProviderID = "1";

                // Example with MinPaymentSumm 500: inserting 800 creates a 500 payment to
                // ServiceID and FullNumber, then a 300 payment to ProviderID and Phone. Inserting
                // 300 creates one 300 payment to the phone, and inserting exactly 500 reaches the
                // last branch with one 500 payment to the application.
                if (HCBGlobalValues.AmountFrom > (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm)
                {
                    // Платеж по заявке
                    var HomeCreditPayment = new SafePayment(TerminalData.Data.Last_transaction,
                        HCBGlobalValues.ServiceID,
                        HCBGlobalValues.FullNumber,
                        (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm,
                        (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm,
                        TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign",
                        PersonData.Data.Login, "1","");
                    // Sign is computed from the login, password hash, terminal id and the fully
                    // built payment object, and it is stored on the payment before Add_Payment.
                    HomeCreditPayment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), HomeCreditPayment);
                    // A failed Add_Payment is only written to the programmer log. The second
                    // payment, the receipt and the counter call still go ahead.
                    if (PaymentBase.Add_Payment(HomeCreditPayment))
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            HomeCreditPayment.TransactionNumber,
                            HomeCreditPayment.ReceiptNumber,
                            HomeCreditPayment.AmountFrom,
                            HomeCreditPayment.AmountTo,
                            HomeCreditPayment.ServiceID,
                            HomeCreditPayment.AccountNumber));
                    else
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                HomeCreditPayment.TransactionNumber,
                                HomeCreditPayment.ReceiptNumber,
                                HomeCreditPayment.AmountFrom,
                                HomeCreditPayment.ServiceID,
                                HomeCreditPayment.AccountNumber));

                    // Зачисление сдачи
                    TerminalData.Data.Increment();
                    // The change payment is built after a second Increment, so it reads the
                    // counter values left by that call. Both of its amounts are the inserted sum
                    // minus the minimum, for example 800 - 500 = 300.
                    HomeCreditPayment = new SafePayment(TerminalData.Data.Last_transaction,
                        ProviderID,
                        HCBGlobalValues.Phone,
                        HCBGlobalValues.AmountFrom - (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm,
                        HCBGlobalValues.AmountFrom - (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm,
                        TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign",
                        PersonData.Data.Login, "1", "Сдача.");
                    HomeCreditPayment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), HomeCreditPayment);
                    if (PaymentBase.Add_Payment(HomeCreditPayment))
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            HomeCreditPayment.TransactionNumber,
                            HomeCreditPayment.ReceiptNumber,
                            HomeCreditPayment.AmountFrom,
                            HomeCreditPayment.AmountTo,
                            HomeCreditPayment.ServiceID,
                            HomeCreditPayment.AccountNumber));
                    else
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                HomeCreditPayment.TransactionNumber,
                                HomeCreditPayment.ReceiptNumber,
                                HomeCreditPayment.AmountFrom,
                                HomeCreditPayment.ServiceID,
                                HomeCreditPayment.AccountNumber));
                }
                else if (HCBGlobalValues.AmountFrom < (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm)
                {
                    // No Increment runs before this underpayment, so it uses the values left by
                    // the Increment at the start of Inicialize. The whole sum goes to the phone
                    // under ProviderID.
                    var HomeCreditPayment = new SafePayment(TerminalData.Data.Last_transaction,
                        ProviderID,
                        HCBGlobalValues.Phone,
                        HCBGlobalValues.AmountFrom, HCBGlobalValues.AmountFrom,
                        TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign",
                        PersonData.Data.Login, "1", "Сдача.");
                    HomeCreditPayment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), HomeCreditPayment);
                    if (PaymentBase.Add_Payment(HomeCreditPayment))
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            HomeCreditPayment.TransactionNumber,
                            HomeCreditPayment.ReceiptNumber,
                            HomeCreditPayment.AmountFrom,
                            HomeCreditPayment.AmountTo,
                            HomeCreditPayment.ServiceID,
                            HomeCreditPayment.AccountNumber));
                    else
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                HomeCreditPayment.TransactionNumber,
                                HomeCreditPayment.ReceiptNumber,
                                HomeCreditPayment.AmountFrom,
                                HomeCreditPayment.ServiceID,
                                HomeCreditPayment.AccountNumber));
                }
                else
                {
                    // Reached only when AmountFrom equals MinPaymentSumm. The whole sum goes to
                    // the application's ServiceID and FullNumber with an empty note.
                    var HomeCreditPayment = new SafePayment(TerminalData.Data.Last_transaction,
                        HCBGlobalValues.ServiceID,
                        HCBGlobalValues.FullNumber,
                        HCBGlobalValues.AmountFrom, HCBGlobalValues.AmountFrom,
                        TerminalData.Data.Last_receipt, DateTime.Now,
                        PersonData.Data.Terminal_id, "sign",
                        PersonData.Data.Login, "1","");
                    HomeCreditPayment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), HomeCreditPayment);
                    if (PaymentBase.Add_Payment(HomeCreditPayment))
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                            HomeCreditPayment.TransactionNumber,
                            HomeCreditPayment.ReceiptNumber,
                            HomeCreditPayment.AmountFrom,
                            HomeCreditPayment.AmountTo,
                            HomeCreditPayment.ServiceID,
                            HomeCreditPayment.AccountNumber));
                    else
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                HomeCreditPayment.TransactionNumber,
                                HomeCreditPayment.ReceiptNumber,
                                HomeCreditPayment.AmountFrom,
                                HomeCreditPayment.ServiceID,
                                HomeCreditPayment.AccountNumber));
                }
                // Without a printer no receipt text is built or printed, but the final Increment
                // still runs.
                string strCheck = null;
                if (Application.PrinterForMainForm != null)
                {
                    // In the split case this is the change payment's transaction, because no
                    // Increment runs between that payment and this line.
                    long in_lastTransaction = TerminalData.Data.Last_transaction;
                    // The receipt shows the whole inserted amount against the application number,
                    // even when part of it went to the phone. An underpayment is shown against the
                    // phone instead. Missing AgentDetailsDictionary keys throw here.
                    bool onlyToPhone = HCBGlobalValues.AmountFrom < (decimal)HCBGlobalValues.HCBProvider.MinPaymentSumm;
                    // Both amount arguments get the full AmountFrom. The country is fixed to KZ,
                    // and the group id comes from Application.LastItem rather than from the HCB
                    // values.
                    strCheck = ChecksAndText.GetCheckText(in_lastTransaction.ToString(), TerminalData.Data.Last_receipt.ToString(),
                        DateTime.Now, HCBGlobalValues.AmountFrom, HCBGlobalValues.AmountFrom, onlyToPhone ? HCBGlobalValues.Phone : HCBGlobalValues.FullNumber,
                                            PersonData.Data.Terminal_id.ToString(), onlyToPhone ? "Сдача." : "Оплата заявки на кредит ХоумКредит банка",
                                            Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                                            Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"],
                                            Application.AgentDetailsDictionary["AddCheckText"], Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck,
                                            ClientServer.Country.KZ, Application.clientsettings.PrintEmptyLine,
                                            Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem));
                    Application.AsyncPrint(strCheck);

                }
                // Runs once more after the receipt step, whether or not a printer exists.
                TerminalData.Data.Increment();
            }
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 15; }
        }

        public void Handle()
        {
            // If no origin index was recorded, or it is neither a VELRELIN nor a Regional index,
            // Handle leaves the current state unchanged.
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }

        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}

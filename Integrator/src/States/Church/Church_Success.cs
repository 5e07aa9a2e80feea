/*
 * Final page of the church payment flow: it records the money taken into the local payment base,
 * prints a receipt and returns to the index page the flow started from. The constructor clears the
 * active incomplete payment and routes the page's control button to Handle. Inicialize compares
 * ChurchGlobalValues.AmountFrom with PaymentSumm and stores one or two signed SafePayments
 * according to the result. Through IAutoRefresh the page reports TimeOnPage 7 and MayBeRefresh
 * true, and leaving it stops the CCNET cycle.
 */
using System;
using System.Windows;
using Pages.Banner.Church.Helpers;

namespace Integrator.States.Church
{
    public class Church_Success : BasePageType<Pages.Banner.Church.FinalPage>, IAutoRefresh
    {
        public Church_Success(App app)
            : base(app)
        {
            // Page is set here, before the handler below is attached to it.
            Page = new Pages.Banner.Church.FinalPage();
            Page.onControlButtonClick += (item) =>
            {
                this.Handle();
            };

            // The active payment is cleared from the incomplete-payment wrapper as soon as this
            // page is built, before Inicialize stores anything.
            pelranix.Incomplete.IncompletePaymentWrapper.ClearActivePayment();
        }

        public override void Inicialize()
        {
            // A zero AmountFrom stores nothing, prints nothing and skips the final Increment.
            if (ChurchGlobalValues.AmountFrom != 0)
            {
                // Increment is called before Last_transaction and Last_receipt are read, and the
                // first SafePayment in every branch uses the values it leaves.
                pelranix.TerminalData.Data.Increment();

                string MasterAccount;
                // The remainder is paid to the service id that Application.RecognizeNumber finds
                // for ChurchGlobalValues.Phone, with Phone as the account number; when recognition
                // fails, service id "1" is used.
                if (!Application.RecognizeNumber(ChurchGlobalValues.Phone, out MasterAccount))
                    MasterAccount = "1";

                ClientServer.SafePayment p1;

                // Example: AmountFrom 500 and PaymentSumm 300 give a payment of 300 to ServiceID
                // and FullNumber, then a second payment of 200 to MasterAccount and Phone.
                if (ChurchGlobalValues.AmountFrom > ChurchGlobalValues.PaymentSumm)
                {
                    p1 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, ChurchGlobalValues.ServiceID,
                        ChurchGlobalValues.FullNumber, ChurchGlobalValues.PaymentSumm,
                        ChurchGlobalValues.PaymentSumm, pelranix.TerminalData.Data.Last_receipt, DateTime.Now,
                        pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "");

                    // The signature is assigned after the payment is built, because
                    // GetSignForPayment takes the payment itself along with the login, the
                    // password hash and the terminal id.
                    p1.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
                        pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(), p1);

                    // A failed Add_Payment is only written to the programmer log; the flow still
                    // goes on to the next payment and the receipt.
                    if (pelranix.PaymentBase.Add_Payment(p1))
                        pelranix.Logs.AddMessageToLog(string.Format(
                                                        "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                        p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.AmountTo,
                                                        p1.ServiceID, p1.AccountNumber));
                    else
                        pelranix.Logs.AddToProgrammerLog(
                            string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                          p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.ServiceID, p1.AccountNumber));

                    #region платеж сдачи

                    // The second payment gets its own Increment before its transaction and receipt
                    // numbers are read.
                    pelranix.TerminalData.Data.Increment();

                    // Both amounts of this payment are AmountFrom minus PaymentSumm, and its
                    // description marks it as change.
                    p1 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, MasterAccount, ChurchGlobalValues.Phone,
                        ChurchGlobalValues.AmountFrom - ChurchGlobalValues.PaymentSumm,
                        ChurchGlobalValues.AmountFrom - ChurchGlobalValues.PaymentSumm, pelranix.TerminalData.Data.Last_receipt,
                        DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "Сдача.");

                    p1.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
                        pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(),
                        p1);

                    if (pelranix.PaymentBase.Add_Payment(p1))
                        pelranix.Logs.AddMessageToLog(string.Format(
                                                        "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                        p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.AmountTo,
                                                        p1.ServiceID, p1.AccountNumber));
                    else
                        pelranix.Logs.AddToProgrammerLog(
                            string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                          p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.ServiceID, p1.AccountNumber));

                    #endregion
                }
                else if (ChurchGlobalValues.AmountFrom < ChurchGlobalValues.PaymentSumm)
                {
                    #region только платеж сдачи

                    // Example: AmountFrom 200 with PaymentSumm 300 stores one payment of 200 to
                    // MasterAccount and Phone, and nothing to ServiceID.
                    p1 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, MasterAccount, ChurchGlobalValues.Phone, ChurchGlobalValues.AmountFrom, ChurchGlobalValues.AmountFrom, pelranix.TerminalData.Data.Last_receipt,
                        DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "Сдача.");

                    p1.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
                        pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(),
                        p1);

                    if (pelranix.PaymentBase.Add_Payment(p1))
                        pelranix.Logs.AddMessageToLog(string.Format(
                                                        "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                        p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.AmountTo,
                                                        p1.ServiceID, p1.AccountNumber));
                    else
                        pelranix.Logs.AddToProgrammerLog(
                            string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                          p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.ServiceID, p1.AccountNumber));

                    #endregion
                }
                else
                {
                    #region только глиент заплатил нам деньги

                    // Reached only when AmountFrom equals PaymentSumm: a single payment of
                    // AmountFrom to ServiceID and FullNumber.
                    p1 = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, ChurchGlobalValues.ServiceID, ChurchGlobalValues.FullNumber, ChurchGlobalValues.AmountFrom, ChurchGlobalValues.AmountFrom, pelranix.TerminalData.Data.Last_receipt,
                       DateTime.Now, pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "1", "");

                    p1.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login,
                        pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(),
                        p1);

                    if (pelranix.PaymentBase.Add_Payment(p1))
                        pelranix.Logs.AddMessageToLog(string.Format(
                                                        "Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                        p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.AmountTo,
                                                        p1.ServiceID, p1.AccountNumber));
                    else
                        pelranix.Logs.AddToProgrammerLog(
                            string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                          p1.TransactionNumber, p1.ReceiptNumber, p1.AmountFrom, p1.ServiceID, p1.AccountNumber));
                    #endregion
                }

                // The receipt is printed only when a printer is attached to the main form. It
                // takes the current Last_transaction and Last_receipt, which are those of the last
                // payment stored above, and shows AmountFrom for both amounts with FullNumber as
                // the account.
                if (Application.PrinterForMainForm != null)
                {
                    // The agent details must hold the Performer, Performer_TYN, Owner_Phone,
                    // Address and AddCheckText entries read here.
                    var checkText =
                        pelranix.ChecksAndText.GetCheckText(pelranix.TerminalData.Data.Last_transaction.ToString(),
                                                          pelranix.TerminalData.Data.Last_receipt.ToString(),
                                                          DateTime.Now,
                                                          ChurchGlobalValues.AmountFrom,
                                                          ChurchGlobalValues.AmountFrom,
                                                          ChurchGlobalValues.FullNumber,
                                                          pelranix.PersonData.Data.Terminal_id.ToString(),
                                                          "Оплата церковного сервиса",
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
                                                          "Default",
                                                          null, "Default", "Default", false, "", false);

                    // The finished receipt text is handed to Application.AsyncPrint.
                    Application.AsyncPrint(checkText);
                }

                // One more Increment once all payments are stored and the receipt has been handed
                // off.
                pelranix.TerminalData.Data.Increment();
            }
        }

        public int TimeOnPage
        {
            get { return 7; }
        }

        public void Handle()
        {
            // With no stored PaymentSystemIndexPage, Handle does nothing and this page stays
            // current.
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                // The type of the page recorded as the flow's entry decides the destination: the
                // VELRELIN pages lead to the VELRELIN index page and the Regional pages to the
                // Regional index page, while any other type leaves this page in place.
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            // After the base clean-up, the CCNET cycle is stopped with false as its argument.
            Application.KillCCNETCycle(false);
        }
    }
}

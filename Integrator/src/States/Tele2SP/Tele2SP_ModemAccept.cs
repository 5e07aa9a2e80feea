/*
 * Records the payments for a cash purchase and prints a receipt once the money has been collected.
 * Inicialize compares the collected AmountFromSumm with the price SummToPay held in
 * GlobalValuesTele2SP. When money came in, it builds one or two signed SafePayment records and
 * stores each through PaymentBase.Add_Payment, advancing TerminalData's counters around them. It
 * then prints a receipt when a printer exists. The Back button and the 30-second timeout both lead
 * to the main menu page.
 */
using System;
using Pages.Tele2SP;
using Pages.Tele2SP.Helpers;
using pelranix;


namespace Integrator.States.Tele2SP
{
    public class Tele2SP_ModemAccept : BasePageType<ModemAccept>, IAutoRefresh
    {
        public Tele2SP_ModemAccept(App app)
            : base(app)
        {
            Page = new ModemAccept();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        /// <summary>
        /// Only the Back control button is handled; other buttons leave the page as it is.
        /// </summary>
        void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Back)
            {
                Application.CurrentPageType = new Tele2SP_MainMenu(Application);
            }
        }

        public override void Inicialize()
        {
            // Nothing is recorded or printed and no counter moves when no cash came in; everything
            // below runs only for a nonzero collected amount.
            if (GlobalValuesTele2SP.AmountFromSumm != 0)
            {
                // Increment is called before the first record is built, and that record reads
                // Last_transaction and Last_receipt right afterwards.
                TerminalData.Data.Increment();

                // The service id is used only for change records and is recognized from
                // AccountNumber. Because the out argument overwrites the initial "1", the fallback
                // is assigned again after a failed recognition.
                string serviceId = "1";
                if (!Application.RecognizeNumber(GlobalValuesTele2SP.AccountNumber, out serviceId))
                {
                    serviceId = "1";
                }

                // There are three cases: more than the price, less than the price, or exactly the
                // price. For example, 500 collected against a price of 350 gives a purchase record
                // of 350 and a change record of 150.
                if (GlobalValuesTele2SP.AmountFromSumm > GlobalValuesTele2SP.SummToPay)
                {
                    // The purchase record carries SummToPay as both amounts and is addressed to
                    // the product's ServiceId and FullNumber with an empty comment. In the
                    // 500-for-350 example, both amounts are 350.
                    var newPayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction,
                                                        GlobalValuesTele2SP.ServiceId,
                                                        GlobalValuesTele2SP.FullNumber,
                                                        GlobalValuesTele2SP.SummToPay,
                                                        GlobalValuesTele2SP.SummToPay,
                                                        TerminalData.Data.Last_receipt,
                                                        DateTime.Now,
                                                        PersonData.Data.Terminal_id,
                                                        "sign",
                                                        PersonData.Data.Login,
                                                        "1", "");
                    // The sign is computed from the login, the password hash, the terminal id and
                    // the finished record, so it is set only after every other field is filled.
                    // The placeholder passed to the constructor is replaced here.
                    newPayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login,
                                                                              PersonData.Data.PasswordMD5,
                                                                              PersonData.Data.Terminal_id.ToString(),
                                                                              newPayment);
                    // A failed insert is only logged to the programmer log; the flow still goes on
                    // to the change record and the receipt.
                    if (PaymentBase.Add_Payment(newPayment))
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", newPayment.TransactionNumber, newPayment.ReceiptNumber, newPayment.AmountFrom, newPayment.AmountTo, newPayment.ServiceID, newPayment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", newPayment.TransactionNumber, newPayment.ReceiptNumber, newPayment.AmountFrom, newPayment.ServiceID, newPayment.AccountNumber));
                    }

                    // Called again before the change record, which also reads Last_transaction and
                    // Last_receipt.
                    TerminalData.Data.Increment();

                    // The surplus, AmountFromSumm minus SummToPay, goes to AccountNumber under the
                    // recognized service id as change; in the example that is 500 - 350 = 150. It
                    // is marked by its comment text instead of the empty comment used for the
                    // purchase.
                    var newVMCPayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction,
                                                        serviceId,
                                                        GlobalValuesTele2SP.AccountNumber,
                                                        GlobalValuesTele2SP.AmountFromSumm - GlobalValuesTele2SP.SummToPay,
                                                        GlobalValuesTele2SP.AmountFromSumm - GlobalValuesTele2SP.SummToPay,
                                                        TerminalData.Data.Last_receipt,
                                                        DateTime.Now,
                                                        PersonData.Data.Terminal_id,
                                                        "sign",
                                                        PersonData.Data.Login,
                                                        "1", "Сдача.");
                    // The signature is computed the same way as for the purchase record, over this
                    // record's own fields.
                    newVMCPayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login,
                                                                              PersonData.Data.PasswordMD5,
                                                                              PersonData.Data.Terminal_id.ToString(),
                                                                              newVMCPayment);
                    // As with the purchase record, a failed insert is only logged.
                    if (PaymentBase.Add_Payment(newVMCPayment))
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", newVMCPayment.TransactionNumber, newVMCPayment.ReceiptNumber, newVMCPayment.AmountFrom, newVMCPayment.AmountTo, newVMCPayment.ServiceID, newVMCPayment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", newVMCPayment.TransactionNumber, newVMCPayment.ReceiptNumber, newVMCPayment.AmountFrom, newVMCPayment.ServiceID, newVMCPayment.AccountNumber));
                    }
                }
                //Если прошло из купюроприемника меньше чем сумма товара
                else if (GlobalValuesTele2SP.AmountFromSumm < GlobalValuesTele2SP.SummToPay)
                {
                    //ТОлько возможный возврат сдачи

                    var newVMCPayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction,
                                                        serviceId,
                                                        GlobalValuesTele2SP.AccountNumber,
                                                        GlobalValuesTele2SP.AmountFromSumm,
                                                        GlobalValuesTele2SP.AmountFromSumm,
                                                        TerminalData.Data.Last_receipt,
                                                        DateTime.Now,
                                                        PersonData.Data.Terminal_id,
                                                        "sign",
                                                        PersonData.Data.Login,
                                                        "1", "Сдача.");
                    // When less than the price came in, no purchase record is made. The whole
                    // collected amount becomes a single change record to AccountNumber; for
                    // example, 200 collected against a price of 350 gives a change record of 200.
                    // This branch builds its record after only the first increment.
                    newVMCPayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login,
                                                                              PersonData.Data.PasswordMD5,
                                                                              PersonData.Data.Terminal_id.ToString(),
                                                                              newVMCPayment);
                    if (PaymentBase.Add_Payment(newVMCPayment))
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", newVMCPayment.TransactionNumber, newVMCPayment.ReceiptNumber, newVMCPayment.AmountFrom, newVMCPayment.AmountTo, newVMCPayment.ServiceID, newVMCPayment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", newVMCPayment.TransactionNumber, newVMCPayment.ReceiptNumber, newVMCPayment.AmountFrom, newVMCPayment.ServiceID, newVMCPayment.AccountNumber));
                    }
                }
                else
                {
                    //Успешная покупка
                    var newPayment = new ClientServer.SafePayment(TerminalData.Data.Last_transaction,
                                                        GlobalValuesTele2SP.ServiceId,
                                                        GlobalValuesTele2SP.FullNumber,
                                                        GlobalValuesTele2SP.AmountFromSumm,
                                                        GlobalValuesTele2SP.AmountFromSumm,
                                                        TerminalData.Data.Last_receipt,
                                                        DateTime.Now,
                                                        PersonData.Data.Terminal_id,
                                                        "sign",
                                                        PersonData.Data.Login,
                                                        "1", "");
                    // When exactly the price came in, a single purchase record for the full
                    // AmountFromSumm goes to ServiceId and FullNumber, and no change record is
                    // made.
                    newPayment.Sign = ClientServer.Security.GetSignForPayment(PersonData.Data.Login,
                                                                              PersonData.Data.PasswordMD5,
                                                                              PersonData.Data.Terminal_id.ToString(),
                                                                              newPayment);
                    if (PaymentBase.Add_Payment(newPayment))
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", newPayment.TransactionNumber, newPayment.ReceiptNumber, newPayment.AmountFrom, newPayment.AmountTo, newPayment.ServiceID, newPayment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", newPayment.TransactionNumber, newPayment.ReceiptNumber, newPayment.AmountFrom, newPayment.ServiceID, newPayment.AccountNumber));
                    }
                }

                //Печать чека
                if (Application.PrinterForMainForm != null)
                {
                    // The receipt is printed only when a printer is attached. It uses the latest
                    // Last_transaction, which after two increments belongs to the change record.
                    var checkNum = TerminalData.Data.Last_transaction;

                    // In every case the receipt shows the whole collected AmountFromSumm and the
                    // AccountNumber, not the split between purchase and change. The item group id
                    // comes from Application.LastItem.
                    string text = pelranix.ChecksAndText.GetCheckText(checkNum.ToString(),
                                                                    TerminalData.Data.Last_receipt.ToString(),
                                                                    DateTime.Now,
                                                                    GlobalValuesTele2SP.AmountFromSumm,
                                                                    GlobalValuesTele2SP.AmountFromSumm,
                                                                    GlobalValuesTele2SP.AccountNumber,
                                                                    PersonData.Data.Terminal_id.ToString(),
                                                                    "Покупка 3G TELE2",
                                                                    Application.AgentDetailsDictionary["Performer"],
                                                                    Application.AgentDetailsDictionary["Performer_TYN"],
                                                                    Application.AgentDetailsDictionary["Owner_Phone"],
                                                                    Application.AgentDetailsDictionary["Address"],
                                                                    Application.AgentDetailsDictionary["AddCheckText"], Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck,
                                                                    ClientServer.Country.Russia,
                                                                    Application.clientsettings.PrintEmptyLine, Application.clientsettings.CurrentInterfaceTheme,
                                                                    Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                                                                    "Default", null, "Default", "Default", false, "", false);

                    Application.AsyncPrint(text);
                }

                // The last increment runs whether or not a receipt was printed.
                TerminalData.Data.Increment();
            }
        }

        public int TimeOnPage
        {
            get { return 30; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new Tele2SP_MainMenu(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

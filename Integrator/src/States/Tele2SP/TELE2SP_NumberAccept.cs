/*
 * Final page of a number purchase. Inicialize records signed payments in the local base according
 * to how the inserted sum AmountFromSumm compares with the price SummToPay. It then prints a
 * receipt when a printer is present. The Close button and Handle both go back to the main menu,
 * and the page reports a fixed 30 as its time on page for auto refresh.
 */
using System;
using System.Windows.Controls;

using ClientServer;
using pelranix;
using UI;
using Pages.Tele2SP.Helpers;

namespace Integrator.States.Tele2SP
{
    public class TELE2SP_NumberAccept : BasePageType<Pages.Tele2SP.NumberAccept>, IAutoRefresh
    {
        public TELE2SP_NumberAccept(App app) : base(app)//этот класс,это ессно окошко которе та с информацией о покупки номера. тут проверочка и добавление платежа в базу.
        {
            Page = new Pages.Tele2SP.NumberAccept();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        /// <summary>
        /// Only the Close button is handled; other control buttons do nothing.
        /// </summary>
        private void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Close)
            {
                Application.CurrentPageType = new Tele2SP_MainMenu(Application);
            }
        }

        public override void Inicialize()
        {
            // With a zero inserted sum nothing is recorded, printed or incremented.
            if (GlobalValuesTele2SP.AmountFromSumm != 0)//если суммма из Denominator имеет хоть какое-то значение делаем
            {
                TerminalData.Data.Increment();
                string Provider_ID;
                // Provider_ID is used only for payments to AccountNumber (change or shortfall);
                // the purchase itself goes to ServiceId and FullNumber.
                if (!Application.RecognizeNumber(GlobalValuesTele2SP.AccountNumber, out Provider_ID))//тут он опредеяет по номеру id сервиса; если не определил, он вводит туда "1"
                {
                    Provider_ID = "1";
                }

                // Over-payment records two payments. Example: inserted 500, price 300 gives 300 to
                // ServiceId and FullNumber, then 200 to Provider_ID and AccountNumber with the
                // "Сдача." note. Both have equal From and To amounts, so no commission is taken.
                if (GlobalValuesTele2SP.AmountFromSumm > GlobalValuesTele2SP.SummToPay)// сумма,которую внесли(AmountFromSumm)(из та АССЕПТОРА) больше денег,которые нужны для покупки симки
                {
                    SafePayment payment = new SafePayment(TerminalData.Data.Last_transaction, GlobalValuesTele2SP.ServiceId,
                        GlobalValuesTele2SP.FullNumber, GlobalValuesTele2SP.SummToPay, GlobalValuesTele2SP.SummToPay,
                        TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login,
                        "1", "");
                    //выше он подставляет данные,или введённые ранее,или считанные из базы

                    payment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), payment);//тут оно заполняет
                    bool result = PaymentBase.Add_Payment(payment);//добавление платежа в локальную базу
                    if (result == true)//если добавлено,то записывает в log
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                                                                    payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));
                    }
                    else//если не добавлено,то записывает ошибку в лог
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                                                                        payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
                    }

                    // A second increment gives the change payment its own transaction and receipt
                    // numbers.
                    TerminalData.Data.Increment();//увеличивает на 1 (сдача из ассёптора)

                    // The change amount is AmountFromSumm - SummToPay, which is always positive in
                    // this branch.
                    payment = new SafePayment(TerminalData.Data.Last_transaction, Provider_ID,
                        GlobalValuesTele2SP.AccountNumber, GlobalValuesTele2SP.AmountFromSumm - GlobalValuesTele2SP.SummToPay,
                        GlobalValuesTele2SP.AmountFromSumm - GlobalValuesTele2SP.SummToPay,
                        TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login,
                        "1", "Сдача.");//заполняет
                    payment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), payment);//заполняет

                    //добавление платежа в локальную базу
                    result = PaymentBase.Add_Payment(payment);//добавление
                    if (result == true) //если добавлено,то записывает в лог
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                                                                    payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));

                    }
                    else//если не добавлено,то записывает ошибку в лог
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                                                                          payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
                    }
                }
                else if (GlobalValuesTele2SP.AmountFromSumm < GlobalValuesTele2SP.SummToPay)// сумма,которую внесли(AmountFromSumm)(из та АССЕПТОРА) меньше денег,которые нужны для покупки симк
				{
                    // Under-payment records no purchase: the whole inserted sum goes to
                    // Provider_ID and AccountNumber with the "Сдача." note. Example: inserted 200,
                    // price 300 gives one 200 payment.
                    SafePayment payment = new SafePayment(TerminalData.Data.Last_transaction, Provider_ID,
                        GlobalValuesTele2SP.AccountNumber, GlobalValuesTele2SP.AmountFromSumm,
                        GlobalValuesTele2SP.AmountFromSumm,
                        TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login,
                        "1", "Сдача.");
                    payment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), payment);
                    //добавление платежа в локальную базу
                    bool result = PaymentBase.Add_Payment(payment);//добавление
                    if (result == true)//если добавлено,то записывает в лог
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                                                                    payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));
                    }
                    else//если не добавлено,то записывает ошибку в лог
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                                                                        payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
                    }
                }
                else//в остальных случаях делаем вот так
                {
                    // Reached only when the inserted sum equals the price: the whole sum goes to
                    // ServiceId and FullNumber.
                    SafePayment payment = new SafePayment(TerminalData.Data.Last_transaction,GlobalValuesTele2SP.ServiceId,
                        GlobalValuesTele2SP.FullNumber, 
                        GlobalValuesTele2SP.AmountFromSumm,
                        GlobalValuesTele2SP.AmountFromSumm,
                        TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, "sign", PersonData.Data.Login,
                        "1", "");
                    payment.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5,
                        PersonData.Data.Terminal_id.ToString(), payment);

                    //добавление платежа в локальную базу
                    bool result = PaymentBase.Add_Payment(payment);//добавление
                    if (result == true)//если добавлено,то записывает в лог
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                                                                    payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));
                    }
                    else//если не добавлено,то записывает ошибку в лог
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                                                                        payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
                    }

                }

                // Printing happens whether or not the payments were added, and a failed add is
                // only logged.
                if (Application.PrinterForMainForm != null)//если принтер есть,то печатает. Чек печатает.
                {
                    long i = TerminalData.Data.Last_transaction;

                    // The receipt always shows AmountFromSumm for both amounts and AccountNumber,
                    // whatever branch ran, and takes its transaction number from the last payment
                    // recorded.
                    string receipt = ChecksAndText.GetCheckText(i.ToString(),
                      TerminalData.Data.Last_receipt.ToString(), DateTime.Now, GlobalValuesTele2SP.AmountFromSumm, GlobalValuesTele2SP.AmountFromSumm, GlobalValuesTele2SP.AccountNumber, PersonData.Data.Terminal_id.ToString(), "Покупка номера TELE2", Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"], Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"],
                          Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, 0, Application.clientsettings.PrintEmptyLine,
                          Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem));
                    Application.AsyncPrint(receipt);
                }
                // This increment runs on every non-zero path, so one visit advances the counter
                // three times on over-payment and twice otherwise.
                TerminalData.Data.Increment();
            }
        }

        /// <summary>
        /// Fixed value reported to the auto-refresh logic; MayBeRefresh below always allows the
        /// refresh.
        /// </summary>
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

/*
 * Base page for transferring a prize win to an account number entered on the page. Prize records
 * one signed payment in the local payment base, logging whether it was added, and then clears the
 * current payment whatever the outcome.
 */
using System;

using pelranix;

namespace Integrator.States.Base.SlotLoto
{
    public abstract class Base_WinTransferContact<T> : BaseEnterNumberIndividualPageType<T> 
        where T : System.Windows.Controls.Page, Pages.IEnterNumberIndividualPage, new()
    {

        public Base_WinTransferContact(App app)
            : base(app, string.Empty)
        { }

        /// <summary>
        /// Service "6056" receives the full sum as AmountFrom and 97% of it as AmountTo. Example:
        /// 100 gives AmountTo 97.00. Add failures are logged and exceptions go to the programmer
        /// log; neither is rethrown.
        /// </summary>
        protected virtual void Prize()
        {
            try
            {
                try
                {
                    // Increment runs before Last_transaction and Last_receipt are read, so the
                    // payment takes the values after the increment.
                    pelranix.TerminalData.Data.Increment();
                    decimal Amount = (decimal)Application.CurrentPaymentSum;
                    decimal AmountTo = Amount * new decimal(0.97);
                    // The page's account number is stored in Application first so the payment and
                    // later pages use the same value.
                    Application.CurrentAccountNumber = Page.AccountNumber;
                    ClientServer.SafePayment payment
                    = new ClientServer.SafePayment(pelranix.TerminalData.Data.Last_transaction, "6056",
                        Application.CurrentAccountNumber, Amount, AmountTo,
                        pelranix.TerminalData.Data.Last_receipt, DateTime.Now,
                        pelranix.PersonData.Data.Terminal_id, "sign", pelranix.PersonData.Data.Login, "3", "Выигрыш.");

                    // The signature is computed over the fully built payment and replaces the
                    // "sign" text given to the constructor.
                    payment.Sign = ClientServer.Security.GetSignForPayment(pelranix.PersonData.Data.Login, pelranix.PersonData.Data.PasswordMD5, pelranix.PersonData.Data.Terminal_id.ToString(), payment);

                    if (PaymentBase.Add_Payment(payment))
                    {
                        Logs.AddMessageToLog(string.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}",
                                                                            payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.AmountTo, payment.ServiceID, payment.AccountNumber));
                    }
                    else
                    {
                        Logs.AddToProgrammerLog(string.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}",
                                                              payment.TransactionNumber, payment.ReceiptNumber, payment.AmountFrom, payment.ServiceID, payment.AccountNumber));
                    }
                }
                catch (Exception ex)
                {
                    Logs.AddToProgrammerLog(string.Format("Перечичление выигрыша. Сумма {0}, номер {1}. {2}",
                                                          Application.CurrentPaymentSum, Page.AccountNumber, ex));
                }
            }
            finally
            {
                // Runs after success, a failed add and an exception alike.
                Application.ClearCurrentPayment();
            }
        }
	}
}

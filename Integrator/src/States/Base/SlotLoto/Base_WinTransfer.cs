/*
 * Base for slot-lottery pages that pay a win out to a mobile number. Prize builds a SafePayment
 * from the current sum and the page's account number, signs it with the terminal login and stores
 * it through PaymentBase. It logs the outcome, and clearing the current payment ends every path.
 */
using System;
using pelranix;
using System.Drawing.Printing;
using ClientServer;
using System.Windows.Controls;
using UISlotControl;

namespace Integrator.States.Base.SlotLoto
{
    public abstract class Base_WinTransfer<T> : BaseEnterNumberMobilePageType<T>
        where T : System.Windows.Controls.Page, Pages.IEnterNumberMobilePage, new()
    {
        public Base_WinTransfer(App app) : base(app) { }

        protected virtual void Prize()
        {
            try
            {
                // The terminal data is incremented before Last_transaction and Last_receipt are
                // read into the payment below.
                TerminalData.Data.Increment();
                if (!RecognizeResult)
                    Application.CurrentServiceId = "1";

                // The prize flag overrides the service id, so "4500" applies even when recognition
                // failed and "1" was set.
                if (UISlotControl.GLobalSlotsSettings.IsSlotLotoPrize)
                    Application.CurrentServiceId = "4500";

                var summ = (decimal)Application.CurrentPaymentSum;
                // The credited sum is 97% of the paid sum, so 100 becomes 97.00. A slot-loto prize
                // is credited in full.
                var summk = summ * 0.97M;
                if (UISlotControl.GLobalSlotsSettings.IsSlotLotoPrize)
                    summk = summ;
                SafePayment safe = new SafePayment(TerminalData.Data.Last_transaction,
                    Application.CurrentServiceId,
                    Application.CurrentAccountNumber = Page.AccountNumber,
                    summ,
                    summk,
                    TerminalData.Data.Last_receipt,
                    DateTime.Now,
                    PersonData.Data.Terminal_id,
                    "sign",
                    PersonData.Data.Login,
                    "3",
                    "Выигрыш.");
                // The "sign" passed to the constructor is replaced by one computed over the
                // payment once all its other fields are set.
                safe.Sign = Security.GetSignForPayment(PersonData.Data.Login, PersonData.Data.PasswordMD5, PersonData.Data.Terminal_id.ToString(), safe);
                if (PaymentBase.Add_Payment(safe))
                    Logs.AddMessageToLog(String.Format("Принят платеж. Транзакция {0}, чек {1}, сумма(без к.) {2}, сумма(c к.) {3}, id провайдера {4}, номер {5}", safe.TransactionNumber, safe.ReceiptNumber, safe.AmountFrom, safe.AmountTo, safe.ServiceID, safe.AccountNumber));
                else
                    Logs.AddToProgrammerLog(String.Format("Платеж не добавлен в базу!!!. Транзакция {0}, чек {1}, сумма {2}, сервис {3}, номер {4}", safe.TransactionNumber, safe.ReceiptNumber, safe.AmountFrom, safe.ServiceID, safe.AccountNumber));
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog(String.Format("Перечичление выигрыша. Сумма {0}, номер {1}. {2}",
                                                      Application.CurrentPaymentSum, Page.AccountNumber, ex));
            }
            finally
            {
                // Runs on success, on failed storage and on exception alike.
                Application.ClearCurrentPayment();
            }
        }
    }
}

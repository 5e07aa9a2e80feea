using ClientServer;
using pelranix;
using WinClient.Core.Exceptions;
using WinClient.DataLayer;
using WinClient.WebServices;

namespace WinClient.Core.Workers
{
    /// <summary>
    /// Запрашивает у фискального сервера реквизиты фискального чека платежа
    /// </summary>
    public class FiscalServerRequestWorker : AbstractWorker
    {
        public PaymentDto Payment { get; set; }

        /// <summary>Реквизиты чека после успешного запроса</summary>
        public FiscalContext FiscalPayment { get; private set; }

        protected override string ErrorMessage
        {
            get { return "Ошибка получения реквизитов фискального чека"; }
        }

        protected override void ExecuteInternal()
        {
            FiscalContextResult result = new WebServiceWrapper().GetFiscalPayment(Payment.TerminalID, Payment.TransactionNumber, Payment.AmountFrom);
            if (result == null)
                throw new ServiceException("Фискальный сервер не ответил");

            if (result.Error != 0 || result.CheckRequisites == null)
            {
                Logs.AddMessageToLog(string.Format("Ошибка получения реквизитов чека №{0}. {1}", result.Error, result.ErrorDescription));
                throw new ServiceException("Ошибка получения реквизитов фискального чека: " + result.ErrorDescription);
            }

            FiscalPayment = result.CheckRequisites;
            Logs.AddMessageToLog("Запрос получения реквизитов фискального успешно выполнен");
        }
    }
}

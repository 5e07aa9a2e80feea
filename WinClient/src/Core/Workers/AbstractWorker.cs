/*
 * Base for background tasks. The constructor takes the payment base from its factory and a fresh
 * ActionResult. Execute runs the subclass's ExecuteInternal and turns any exception it throws into
 * a failed ActionResult, so nothing escapes to the caller.
 */
using pelranix;
using System;
using WinClient.Core.Exceptions;
using WinClient.DataLayer;
using WinClient.Helpers;

namespace WinClient.Core.Workers
{
    /// <summary>
    /// Базовый воркер
    /// </summary>
    public abstract class AbstractWorker
    {
        protected IPaymentBase PaymentBase { get; private set; }
        
        public ActionResult ActionResult { get; set; }

        protected AbstractWorker()
        {
            PaymentBase = PaymentBaseFactory.GetInstance();
            ActionResult = new ActionResult();
        }

        /// <summary>
        /// Сообщение об ошибке, которое выдается при возникновении исключительной ситуации
        /// </summary>
        protected abstract String ErrorMessage { get; }

        /// <summary>
        /// Запустить задачу
        /// </summary>
        public virtual void Execute()
        {
            try
            {
                // On success Execute leaves IsSucceed untouched, so it keeps whatever value
                // ActionResult starts with or ExecuteInternal sets.
                ExecuteInternal();
            }
            catch (DataLayerException ex)
            {
                ActionResult.IsSucceed = false;
                // Data-layer and service exceptions keep their own message and are not logged.
                ActionResult.Message = ex.Message;
            }
            catch (ServiceException ex)
            {
                ActionResult.IsSucceed = false;
                ActionResult.Message = ex.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the caller sees the subclass's fixed
                // ErrorMessage instead of the exception text.
                Logs.AddToExceptionLog("AbstractWorker.Execute()", ex);

                ActionResult.IsSucceed = false;
                ActionResult.Message = ErrorMessage;
            }
        }

        /// <summary>
        /// Выполнить задачу
        /// </summary>
        protected abstract void ExecuteInternal();
    }
}

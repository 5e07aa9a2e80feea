/*
 * Pays out the requested banknotes and then writes the paid sum off a trader account identified by
 * the login and password passed in. The constructor creates the page of type T and stores the
 * request and credentials. DownloadComplete starts Dispense on a new thread. Dispense logs the
 * request, asks the application to dispense, records the result through MoneyDispenseDAL and calls
 * the web service write-off when the paid sum is positive. It then hands a message to
 * SuccessResult, which moves to the page's dispatcher, drops the auto-refresh time to 5, recreates
 * the timer and shows the outcome.
 */
using System;
using System.Threading;
using pelranix;

namespace Integrator
{
    public abstract class BaseRenneBexAcceptPageType<T> : BasePageType<T>, IAutoRefresh where T : System.Windows.Controls.Page, Pages.IRenneBexAcceptPage, new()
    {
        /// <summary>
        /// Value reported through TimeOnPage; it starts at 60, and SuccessResult lowers it to 5
        /// before recreating the timer.
        /// </summary>
        private int timeOnPage = 60;

        protected DispenseAction[] request;

        /// <summary>
        /// Used only in Dispense, for the trader write-off and its log lines.
        /// </summary>
        private string Phone;

        private string Password;

        protected BaseRenneBexAcceptPageType(App app, string login, string pass, DispenseAction[] requestedMoney)
            : base(app)
        {
            Page = new T();
            request = requestedMoney;
            Phone = login;
            Password = pass;
        }

        public abstract void Handle();

        /// <summary>
        /// Starts Dispense on a new thread and returns at once, so anything Dispense does to the
        /// page has to go through the dispatcher, as SuccessResult does.
        /// </summary>
        public override void DownloadComplete()
        {
            Thread t = new Thread(new ThreadStart(Dispense));
            t.Start();
        }

        private void Dispense()
        {
            string Message = string.Empty;

            decimal lastBalance = 0;

            //Запрос введенных денег
            string inform = Application.MoneyDispenseDAL.Information_Request(request);
            Logs.AddMessageToLog(inform);

            // DispenseMoney fills this through out, and the response logging below reads it on
            // both the success and the failure path.
            DispenseResult[] result = null;

            //Выдаем запрошенные купюры
            bool success = Application.DispenseMoney(request, out result);

            if (success)
            {
                // A reported success with no result is shown as a failure and returns early,
                // before any write-off or response logging.
                if (result == null)
                {
                    Logs.AddToProgrammerLog("dispense response is null !!!");
                    SuccessResult(false, "Ошибка выдачи денежных средств");
                    return;
                }
                // The dispense is recorded first and then summed, so the amount written off is the
                // sum returned in result, not the amount requested.
                Application.MoneyDispenseDAL.MakeDispense(result);

                decimal payoutSum = Application.MoneyDispenseDAL.GetDispenseSum(result);

                // When nothing was paid out there is nothing to write off, so the web service is
                // not called.
                if (payoutSum > 0)
                {
                    try
                    {
                        // A false result or an exception here is only logged; the outcome shown on
                        // screen below does not depend on it.
                        bool writeOffResult = Application.WebService.SpeedTraderWriteOff(Phone, Password, false, payoutSum, out Message, out lastBalance);
                        if (writeOffResult)
                        {
                            Logs.AddMessageToLog(string.Format("Cписание со счета трейдера {0} в размере {1}р выполнено успешно", Phone, payoutSum));
                        }
                        else
                        {
                            Logs.AddToProgrammerLog(string.Format("Cписание со счета трейдера {0} неуспешно. {1}", Phone, Message));
                        }
                    }
                    catch
                    {
                        Logs.AddToProgrammerLog("SpeedTraderWriteOff - error - serviceSend");
                    }
                }
            }
            else
            {
                Logs.AddMessageToLog("Ошибка выполнения команды диспенсера");
            }

            //Лог результата выполнения команды диспенсера:
            inform = Application.MoneyDispenseDAL.Information_Response(result);
            Logs.AddMessageToLog(inform);

            // On success the response log text gets a note that the receipt is printing; on
            // failure the user sees a fixed device-error text instead of the log.
            if (success)
                inform = inform + Environment.NewLine + "Выполняется печать чека операции...";
            else
                inform = "Извините, возникла ошибка в устройстве выдачи купюр";

            //выводим результат на экран
            SuccessResult(success, inform);
        }

        /// <summary>
        /// Runs directly when already on the dispatcher thread, otherwise through
        /// Dispatcher.Invoke, which blocks the calling thread until the delegate finishes. Both
        /// paths set the value to 5 and recreate the timer before showing the result.
        /// </summary>
        private void SuccessResult(bool result, string message)
        {
            Pages.IRenneBexAcceptPage p = Page as Pages.IRenneBexAcceptPage;
            if (p != null)
            {
                if (Page.Dispatcher.CheckAccess())
                {
                    timeOnPage = 5;
                    ReCreateTimer();
                    p.ShowResult(result, message);
                    return;
                }

                Page.Dispatcher.Invoke(new ThreadStart(delegate
                {
                    timeOnPage = 5;
                    ReCreateTimer();
                    p.ShowResult(result, message);
                }));
            }
        }
        public override void Inicialize()
        {
        }

        protected virtual bool DispenseMoney(DispenseAction[] request)
        {
            DispenseResult[] result = null;
            bool success = Application.DispenseMoney(request, out result);
            return success;
        }

        //распечатать чек о прихде
        protected virtual void PrintCheck() { }

        //оправить транзакцию на сервер
        protected void SendToServer()
        { }


        /// <summary>
        /// Exposed through IAutoRefresh: 60 until a result is shown, 5 afterwards.
        /// </summary>
        public int TimeOnPage
        {
            get { return timeOnPage; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

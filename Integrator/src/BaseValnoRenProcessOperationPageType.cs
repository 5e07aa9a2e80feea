/*
 * Base class for a page that carries out a long wallet operation for the current account number:
 * registering a wallet or reminding its password. The operation code passed to the constructor
 * decides both the title set in Inicialize and the web service method called. AfterCreate starts a
 * worker thread that makes the call, replaces the server message with a fixed text on success and
 * passes the result and message to the page. The page may auto-refresh after 120 seconds.
 */
using System;
using System.Threading;
using Integrator.States.Common.LorraRel;
using Pages;
using UI;

namespace Integrator
{
    /// <summary>
    /// Базовый класс страницы длительной обработки операции c kit$ кошельком 
    /// </summary>
    public abstract class BaseValnoRenProcessOperationPageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IValnoRenProcessOperationPage, new()
    {

       
        public abstract void Handle();

        /// <summary>
        /// Код операции страницы для kit$ кошелька
        /// </summary>
        protected LorraRelOperation _Operation { get; set; }

        /// <summary>
        /// Long-running Valnoren operation: either wallet registration or a password reminder,
        /// chosen by the operation code.
        /// </summary>
        protected BaseValnoRenProcessOperationPageType(App app, LorraRelOperation operation) : base(app)
        {
            // The page is created before the operation code is stored; Inicialize and SetResult
            // read both.
            Page = new T();
            _Operation = operation;
        }

        public override void Inicialize()
        {
            var p = Page;
            if (p != null)
            {
                // Any operation other than RegisterWallet gets the reminder title, which matches
                // the else branch in SetResult.
                var title = _Operation == LorraRelOperation.RegisterWallet ? "Выполняется регистрация Kit-кошелька" : "Напоминание пароля Kit-кошелька";
                p.SetTitle(title);
            }
        }

        public override void AfterCreate()
        {
            base.AfterCreate();
            // The web service call blocks, so it runs on a worker thread; the page is updated from
            // that thread through SetProccessOperationResult.
            var thr = new Thread(new ThreadStart(SetResult));
            thr.Start();
        }

        private void SetResult() 
        {
            var p = Page;
            var message = string.Empty;
            var result = false;
            try
            {
                if (_Operation == LorraRelOperation.RegisterWallet)
                {
                    pelranix.Logs.AddToProgrammerLog("ValnoRen Register =" + Application.CurrentAccountNumber);
                    // On failure the message returned by the web service is shown unchanged.
                    result = Application.WebService.ValnoRenRegister(Application.CurrentAccountNumber, out message);
                    if (result)//регистрация выполнена успешно
                    {
                        message = "Кошелек успешно создан!" + Environment.NewLine +
                                  "На указанный номер выслан пароль" + Environment.NewLine +
                                  "для входа в систему LorraRel" + Environment.NewLine + Environment.NewLine +
                                  "Для пополнения кошелька нажмите кнопку \"Оплатить\"";
                    }
                }
                else//запрос пароля
                {
                    pelranix.Logs.AddToProgrammerLog("ValnoRen Remind =" + Application.CurrentAccountNumber);
                    // Same pattern as registration: the server message is kept on failure and
                    // replaced by fixed text on success.
                    result = Application.WebService.ValnoRenRemindPassword(Application.CurrentAccountNumber, out message);
                    if (result)//обработка запроса выполнена успешно
                    {
                        message = "На указанный номер выслан пароль" + Environment.NewLine +
                                  "для входа в систему LorraRel" + Environment.NewLine + Environment.NewLine +
                                  "Для пополнения кошелька нажмите кнопку \"Оплатить\"";
                    }
                }
            }
            catch
            {
                // result is assigned only when a call returns, so an exception leaves it false,
                // and any earlier message is replaced by this text.
                message = "Ошибка связи с процессинговым центром"+Environment.NewLine +"Повоторите операцию позднее";
            }

            // Reached on success, on failure and after an exception, so the page receives one
            // outcome per run.
            p.SetProccessOperationResult(result, message);
        }

        #region IAutoRefresh Member

        public int TimeOnPage
        {
            get { return 120; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }  
}

/*
 * Collects a phone number and password, checks them with the web service and, on success, hands
 * the credentials and the returned balance to the withdrawal screen. Next copies the page input
 * into fields and calls SendRequest from the base type. The RequestToRenneBex override does the
 * login, reports the outcome on the page and then calls SuccessResult, which switches pages on the
 * page's dispatcher thread. DownloadComplete sends the user to an information page when the
 * dispenser cannot pay out.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using pelranix;

namespace Integrator
{
    /// <summary>
    /// Login screen for a trading account before cash is withdrawn. A successful login opens
    /// RenneBex_GetMoney with the phone, password and balance.
    /// </summary>
    public class RenneBex_Login : BaseRenneBexAuthorizationPageType<Pages.RenneBex.Login>
    {
        // поля для хранения введенных пользователем данных
        private string phone;
        private string password;
        private decimal renneBexBalance;

        public RenneBex_Login(Integrator.App app) : base(app)
        {
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);
        }

        public override void DownloadComplete()
        {
            // The base runs first. The page is then left at once if the dispenser's current data
            // is empty or the dispenser is unavailable.
            base.DownloadComplete();
            if (Application.MoneyDispenseDAL.Current.IsEmpty || !Application.IsDispenserAvailable)
            {
                Application.CurrentPageType = new RenneBex_Information(Application, "Извините, выдача наличных временно недоступна");
            }
        }

        #region UI delegates

        private void Page_onBackButtonClick()
        {
            // Back does the same as the default action and returns to RenneBex_Index.
            Handle();
        }

        private void Page_onNextButtonClick()
        {
            var p = Page;
            if (p != null)
            {
                // The input is copied into fields before sending because RequestToRenneBex reads
                // the fields, not the page.
                this.phone = p.PhoneNumber;
                this.password = p.Password;
                SendRequest();
            }
        }
        #endregion

        public override void RequestToRenneBex()
        {
            string message = String.Empty;
            bool result = false;

            var p = this.Page;
            // Without a page there is nowhere to show a result, so the method returns before any
            // login call is made.
            if (p == null)
                return;

            try
            {
                // renneBexBalance is filled by the out parameter and is passed on to the
                // withdrawal screen.
                result = Application.WebService.LoginSpeedTrader(phone, password, out message, out renneBexBalance);
                if (result)
                {
                    Logs.AddToProgrammerLog(String.Format("SpedTraderLogin {0} - success; balance = {1}", phone, renneBexBalance));
                    message = "Вход в систему выполнен успешно";
                }
                else
                {
                    Logs.AddToProgrammerLog(String.Format("SpedTraderLogin {0} - fail", phone));
                }
            }
            catch
            {
                result = false;
                message = "Ошибка связи с процессинговым центром, повоторите операцию позднее";
            }
            finally
            {
                // The finally block always shows the result and message on the page. Navigation
                // follows only if result is still true.
                p.ShowResult(result, message);

                if (result)
                    SuccessResult();
            }
        }

        private void SuccessResult()
        {
            // This lets RequestToRenneBex run on any thread. On the page's dispatcher thread the
            // page switch happens directly; on any other thread it is marshalled there with
            // Invoke, which blocks until it has run.
            if (((DispatcherObject)Page).Dispatcher.CheckAccess())
            {
                Application.CurrentPageType = new RenneBex_GetMoney(Application, phone, password, renneBexBalance);
            }
            else
            {
                ((DispatcherObject)Page).Dispatcher.Invoke(new ThreadStart(() => Application.CurrentPageType = new RenneBex_GetMoney(Application, phone, password, renneBexBalance)));
            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = new RenneBex_Index(Application);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The page is disposed after the base, and only if it implements IDisposable.
            var p = Page as IDisposable;
            if (p != null)
                p.Dispose();
        }
    }
}

/*
 * Drives the LorraRel phone login step. The Next button copies the phone number and password from
 * the page and sends a request. RequestToLorraRel checks the phone number through the web service
 * and shows the outcome on the page. A successful check moves on to the LorraRel login page,
 * carrying the phone number. Back, through Handle, clears the current LorraRel user and returns to
 * the promo page.
 */
using System;
using System.Threading;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_LoginPhone : BaseValnoRenRequestPageType<Pages.CommonPages.LorraRel.LoginPhone>, IAutoRefresh
    {
        private string PhoneNumber;

        private string Password;

        public LorraRel_LoginPhone(App app) : base(app)
        {
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
        }

        private void Page_onBackButtonClick()
        {
            Handle();
        }

        private void Page_onNextButtonClick()
        {
            // A null page skips the request and leaves PhoneNumber and Password as they were.
            var page = Page;
            if (page != null)
            {
                PhoneNumber = page.PhoneNumber;
                Password = page.Password;
                SendRequest();
            }
        }

        public override void RequestToLorraRel()
        {
            var page = Page;
            string messageBoxText = string.Empty;
            bool found = false;
            try
            {
                // On a false result the service's message is kept, logged together with the phone
                // number, and shown; an exception replaces it with a connection-error text and
                // leaves found false.
                found = Application.WebService.ValnoRenRegister(PhoneNumber, out messageBoxText);
                if (found)
                {
                    messageBoxText = "Проверка существования кошелька успешна";
                }
                else
                {
                    string logedData = string.Format("LorraRel_LoginPhone: {0}; {1}", PhoneNumber, messageBoxText);
                    pelranix.Logs.AddToProgrammerLog(logedData);
                }
            }
            catch
            {
                messageBoxText = "Ошибка связи с процессинговым центром" + Environment.NewLine + "Повоторите операцию позднее";
            }
            page.ShowResult(found, messageBoxText);
            if (found)
            {
                SuccessResult();
            }
        }

        private void SuccessResult()
        {
            // This may be reached from a thread other than the page's, so the page change is
            // marshalled to the page's dispatcher when the current thread lacks access.
            if (Page.Dispatcher.CheckAccess())
            {
                Application.CurrentPageType = new LorraRel_Login(Application, PhoneNumber);
            }
            else
            {
                Page.Dispatcher.Invoke(new ThreadStart(() => { Application.CurrentPageType = new LorraRel_Login(Application, PhoneNumber); }));
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (Page != null)
                Page.Dispose();

        }

        /// <summary>
        /// Время жизни страницы в секундах
        /// </summary>
        public int TimeOnPage
        {
            // 150 seconds is two and a half minutes.
            get { return 150; }
        }

        public void Handle()
        {
            Application.CurrentLorraRelUser = null;
            Application.CurrentPageType = new LorraRel_Promo(Application);

        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

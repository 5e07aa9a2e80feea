/*
 * Base class for RenneBex pages whose request runs off the UI thread, plus RenneBex_Register, the
 * trader registration page built on it. SendRequest starts a new thread that calls the subclass's
 * RequestToRenneBex. In RenneBex_Register, Next stores the entered phone number and sends the
 * request, and Back goes to RenneBex_Index. The request shown waits two seconds, reports success
 * to the page and then switches to RenneBex_Information on the page's dispatcher thread.
 */
using System;
using System.Threading;
using Pages;
using Pages.RenneBex;
using UI;
using System.Windows.Threading;

namespace Integrator
{
        /// <summary>
    ///  Базовая страница RenneBex
    /// </summary>
    public abstract class BaseRenneBexAuthorizationPageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, IRenneBexAuthorizePage, new()
    {

        /// <summary>
        /// Base class for RenneBex pages. The request runs on a background thread and the page
        /// times out after 150 seconds.
        /// </summary>
        public abstract void RequestToRenneBex();

        public abstract void Handle();

        protected BaseRenneBexAuthorizationPageType(App app) : base(app)
        {
            // The page is created here so that derived constructors can subscribe to its events,
            // as RenneBex_Register does.
            Page = new T();
        }

        public override void Inicialize()
        {
            ;
        }


        public void SendRequest()
        {
            // Each call starts a separate thread, so pressing Next twice starts two independent
            // requests.
            Thread thr = new Thread(new ThreadStart(Request));
            thr.Start();
        }

        private void Request()
        {
            RequestToRenneBex();
        }

        #region IAutoRefresh Member

        public int TimeOnPage
        {
            get { return 150; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
    
    public class RenneBex_Register : BaseRenneBexAuthorizationPageType<Register>
    {
        /// <summary>
        /// Taken from the page when Next is pressed, before the request thread starts.
        /// </summary>
        string phone;

        public RenneBex_Register(App app)
            : base(app)
        {
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onNextButtonClick += new Action(Page_onNextButtonClick);
        }

        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            var p = Page;
            if (p != null)
            {
                phone = p.PhoneNumber;
                SendRequest();
            }
        }

        public override void RequestToRenneBex()
        {
            var mes = string.Empty;
            var autorizeflag = false;
            var p = Page;
            // Without a page there is nowhere to show the result, so nothing is done.
            if (p == null)
            {
                return;
            }

            try
            {
                // The failure branch is reached only if this block throws, for example if the
                // sleeping thread is interrupted.
                Thread.Sleep(2000);
                autorizeflag = true;
                mes = "Регистрация трейдера выполнена успешно";

            }
            catch
            {
                autorizeflag = false;
                mes = "Ошибка связи с процессинговым центром, повоторите операцию позднее";
            }
            finally
            {
                // Placed in finally so the page gets an outcome on both paths; this runs on the
                // request thread.
                p.ShowResult(autorizeflag, mes);
                if (autorizeflag)
                {
                    SuccessResult();
                }
            }
        }

        void SuccessResult()
        {
            // The page switch is made on the page's dispatcher thread: directly if already on it,
            // otherwise through a blocking Invoke from the request thread.
            if (Page.Dispatcher.CheckAccess())
            {
                Application.CurrentPageType = new RenneBex_Information(Application, "Регистрация трейдера выполнена успешно");
                return;
            }

            Page.Dispatcher.Invoke(new ThreadStart(() =>
            {
                Application.CurrentPageType = new RenneBex_Information(Application, "Регистрация трейдера выполнена успешно");
                return;
            }));
        }

        public override void Handle()
        {
            Application.CurrentPageType = new RenneBex_Index(Application);
        }

        public override void Dispose()
        {
            base.Dispose();
            // The page is disposed after the base cleanup, through its IDisposable interface.
            IDisposable p = Page;
            if (p != null)
            {
                p.Dispose();
            }
        }
    }
}

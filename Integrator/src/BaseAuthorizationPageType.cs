/*
 * Base class for authorization pages that check an account number online before payment. The
 * constructor creates the page, and Inicialize passes it the current account number and, when the
 * last selected item is a ProviderItem, that provider. AfterCreate then starts a worker thread
 * that asks the web service to check the number for the provider's service id and passes the
 * outcome to the page through ICheckNumberPage. Derived pages supply Handle, and the page may
 * auto-refresh after 180 seconds.
 */
using System.Threading;
using pelranix;
using Pages;

namespace Integrator
{    
    /// <summary>
    /// Базовый класс страницы авторизации
    /// </summary>
    public abstract class BaseAuthorizationPageType<T> : BasePageType<T>, IAutoRefresh
        where T : System.Windows.Controls.Page, ICheckNumberPage, new()
    {

        public abstract void Handle();

        protected BaseAuthorizationPageType(App app) : base(app)
        {
            // Page has to exist before Inicialize and SetResult run, because both cast it to
            // ICheckNumberPage.
            Page = new T();
        }

        public override void Inicialize()
        {
            var p = (ICheckNumberPage) Page;
            var num = Application.CurrentAccountNumber;
            if(Application.LastItem is ProviderItem)
                 p.SetProvider((ProviderItem)Application.LastItem);
            p.SetNumber(num);
        }

        public override void AfterCreate()
        {
            base.AfterCreate();
            // The web service call blocks, so it runs on its own thread while the page is already
            // shown; the outcome reaches the page from that thread.
            var thr = new Thread(new ThreadStart(SetResult));
            thr.Start();
        }

        private void SetResult()
        {
            var p = (ICheckNumberPage)Page;
            var message = string.Empty;
            var result = false;
            try
            {
                Logs.AddToProgrammerLog("TOUR : " + Application.CurrentAccountNumber);
                // If LastItem is not a ProviderItem this cast throws; the outer catch then leaves
                // result false and message empty, and the page still receives that outcome.
                var id = ((ProviderItem)Application.LastItem).Service_Id;
                var number = Application.CurrentAccountNumber;
                // A failure while reading settings or the terminal id is swallowed here, and the
                // unwrapped number is sent instead.
                try
                {
                    // OBMENO online check for service "1" with a 10 digit number. The number is
                    // wrapped with the terminal id, so "9001234567" becomes
                    // "phonenumber=9001234567;terminal=<id>;".
                    if(new ClientSettings().ObmenoOnlineCheckNumber && id == "1" && number.Length == 10)
                    {
                        number = string.Format("phonenumber={0};terminal={1};", number, TerminalData.Data.Terminal_id);
                    }
                }
                catch
                { }
                result = Application.WebService.OnlineCheckNumber(id, number, out message);
            }
            catch
            {
                ;
            }
            try
            {
                // Pages that implement ICheckNumberStrongPage get a strong-check flag for the
                // service, set to true for service "1" when the setting is on; failures in this
                // block are swallowed so the result below is still delivered.
                var s = Page as ICheckNumberStrongPage;
                if (s != null) s.ItsStrongCheck = OnlineCheckListRU.IsStrongCheck(((ProviderItem)Application.LastItem).Service_Id);
                if(((ProviderItem)Application.LastItem).Service_Id=="1"&&new ClientSettings().ObmenoOnlineCheckNumber)
                    { s.ItsStrongCheck = true; }
            }catch {}

            // Called once per check, with false and an empty message if the web service call
            // threw.
            p.SetResultAuthorization(result,message);
        }

        #region IAutoRefresh Member

        public int TimeOnPage
        {
            get { return 180; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }

}

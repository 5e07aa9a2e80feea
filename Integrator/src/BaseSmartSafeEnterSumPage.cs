/*
 * Base page for entering cash into the smart safe. The constructor builds the WPF page of type T
 * and opens an active incomplete payment. Inicialize then fixes the service id and account, loads
 * the provider item and subscribes HandleCall to the escrow event, which Dispose removes again.
 * Each escrow event stamps LastMoney, restarts the page timer and pushes the current payment sum
 * onto the page through its dispatcher. MayBeRefresh reads that stamp so auto-refresh does not
 * leave the page while notes are still arriving, and subclasses supply Handle as the timeout
 * action.
 */
using System;
using System.Threading;
using Pages;
using UI;
namespace Integrator
{
    public abstract class BaseSmartSafeEnterSumPage<T> : BaseSmartSafePageType<T>, IAutoRefresh, IEnterMoney
        where T : System.Windows.Controls.Page, IEnterSummPage, new()
    {
        protected readonly int MAX_PAGE_TIME = 300;
        protected readonly int MAX_PAGE_TIME2 = 900;
        public abstract void Handle();
        protected pelranix.ProviderItem SelectedProvider { get; set; }  
        /// <summary>
        /// A static field in a generic class, so one lock object exists for each type argument T
        /// and is shared by all instances of that closed type.
        /// </summary>
        protected static object objLocker = new object();
        protected bool canCheckCondition = true; 
        /// <summary>
        /// Starts a day in the past so that MayBeRefresh does not block refresh before the first
        /// escrow event arrives.
        /// </summary>
        protected DateTime LastMoney = DateTime.Now.AddDays(-1);
        /// <summary>
        /// The window, in seconds, after the last escrow event during which MayBeRefresh returns
        /// false.
        /// </summary>
        private int LastEscrow_WaitingTime = 30;
        protected BaseSmartSafeEnterSumPage(App app)
            : base(app)
        {
            Page = new T();     
            // Runs before Inicialize sets the smart-safe service id and account, so it passes
            // the same fixed smart-safe values directly.
            pelranix.Incomplete.IncompletePaymentWrapper.CreateActivePayment("5999c", "SmartSafe");

        }
        public override void Inicialize()
        {
            pelranix.TerminalData.Data.Increment();
            Application.CurrentServiceId = "5999c";
            Application.CurrentAccountNumber = "SmartSafe";
            // LastItem is replaced by the item loaded by fixed id, and SelectedProvider is set
            // only when that item is a ProviderItem; otherwise it keeps its previous value, which
            // is null on a new instance.
            Application.LastItem = Application.UIDataLayerManager.GetItemById(59998L);
            if (Application.LastItem is pelranix.ProviderItem)
            {
                SelectedProvider = Application.LastItem as pelranix.ProviderItem;
            }
            // Dispose removes this same handler, so each Inicialize call is meant to be paired
            // with one Dispose.
            Application.onEscrow += HandleCall;
        }
        public override void DownloadComplete()
        {
            // The validator is activated only when the page reports its download complete, not in
            // Inicialize.
            Application.ActivateValidator();
        }             

        public override void Dispose()
        {
            // Errors from unsubscribing or from base.Dispose are logged and swallowed, so
            // disposing the page never throws to its caller.
            try
            {
              
                Application.onEscrow -= HandleCall;
                base.Dispose();
            }
            catch (Exception e)
            {
                pelranix.Logs.AddToExceptionLog("SPECIAL!!! EnterSumm Dispose", e);
            }
        }           
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // When PayButtonClick returns false, the exception propagates to whoever raised the
            // navigation click instead of the click completing.
            if (!Application.PayButtonClick())
                throw new Exception("Нельзя защитывать клик!");
        }
        public override void BeforeNavigateOnNextPage()
        {
            // The sum is copied to LastPaymentSumm before the page is disposed and the next page
            // takes over.
            Application.LastPaymentSumm = Application.CurrentPaymentSum;
            // The page is disposed only if its type implements IDisposable; otherwise nothing is
            // released here.
            IDisposable disp = Page as IDisposable;
            if (disp != null)
                disp.Dispose();
        }
        public int TimeOnPage
        {
            get { return 15; }
        }
        public bool MayBeRefresh
        {
            get
            {
               
                // With nothing inserted yet, the page may always be refreshed.
                if (Application.CurrentPaymentSum == 0)
                    return true;
                // The sinceLastMoney > Zero check means a clock set backwards (negative span) never blocks
                // refresh. Example: a note 10 s ago blocks refresh, one 31 s ago does not.
                var sinceLastMoney = DateTime.Now.Subtract(this.LastMoney);
                if ((sinceLastMoney > TimeSpan.Zero) && (sinceLastMoney < TimeSpan.FromSeconds(LastEscrow_WaitingTime)))
                    return false;
                return true;
            }
        }
        public virtual void HandleCall(int value)
        {
            lock (objLocker)
            {
                // Only this flag is written under the lock; LastMoney and the timer restart happen
                // outside it.
                this.canCheckCondition = false;
            }
            this.LastMoney = DateTime.Now;
            // Restarting the timer on every note keeps the page from timing out while the customer
            // is still inserting money.
            this.ReCreateTimer();
            // The escrow event may arrive off the UI thread, so the page is updated on its
            // dispatcher. The value argument is not used: the delegate reads
            // Application.CurrentPaymentSum when it runs and writes it to both page properties.
            Page.Dispatcher.BeginInvoke(new ThreadStart(() =>
                {

                    IEnterSummPage page = (IEnterSummPage)Page;
                    page.CurrenSumm = Application.CurrentPaymentSum;
                    page.CurrentSummEPM = Application.CurrentPaymentSum;
                })
            );
        }
    }
}

/*
 * Generic base for slot pages. The constructor creates the page and shows the stored slot balance,
 * and Inicialize subscribes to escrow events so each inserted amount is added to the payment sum
 * and shown on the page. DownloadComplete turns the bill validator and coin acceptor on,
 * BeforeNavigateOnNextPage turns them off, and Dispose unsubscribes; subclasses supply Handle.
 */
#region

using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Pages;
using Pages.Banner;
using UI;
using UISlotControl;
using pelranix;

#endregion

namespace Integrator.States.Base.SlotLoto
{
    public abstract class BaseSlotsPage<T> : BasePageType<T>, IAutoRefresh, IEnterMoney, IDisposable
        where T : Page, IEnterSummLotteryPage, new()
    {

        protected BaseSlotsPage(App app) : base(app)
        {
            Page = new T();
            var page = Page as IEnterSummLotteryPage;
            page.CurrentSumm = GLobalSlotsSettings.Balance;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 120; }
        }

        #endregion

        #region IAutoRefresh Members

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion

        public override void DownloadComplete()
        {
            Application.ActivateValidator();
            Application.ActivateCoinAcceptor();
        }

        public override void BeforeNavigateOnNextPage()
        {
            Application.DesactivateValidator();
            Application.DesactivateCoinAcceptor();
        }

        public override void Inicialize()
        {
            Application.onEscrow += HandleCall;
        }

        public override void Dispose()
        {
            try
            {
                // Exceptions from unsubscribing or from base disposal are swallowed.
                Application.onEscrow -= HandleCall;
                base.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public void HandleCall(int value)
        {
            GLobalSlotsSettings.PaymentSumm += value;
            // onEscrow may be raised off the UI thread, so the total is updated directly but the
            // page is touched only through BeginInvoke. Example: escrows of 100 then 50 add 150 to
            // PaymentSumm, while the page's CurrentSumm ends at 50, the last value.
            Page.Dispatcher.BeginInvoke((System.Threading.ThreadStart)(() =>
                                                                           {
                                                                               var page = Page as IEnterSummLotteryPage;
                                                                               page.CurrentSumm = value;
                                                                           }));
        }

        public abstract void Handle();

        protected virtual bool ValidatorIsBusy
        {
            get
            {
                // True only when a wallet exists and reports IsBusy; having no wallet counts as
                // not busy.
                if (Application.Wallet != null && Application.Wallet.IsBusy)
                {
                    return true;
                }
                return false;
            }
        }
    }
}

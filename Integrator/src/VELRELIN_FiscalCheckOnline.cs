/*
 * Online fiscal receipt page for the VELRELIN theme. When it is reached from a sum-entry page, it
 * turns the validator off and runs PaymentAccept before the base load work. Navigation clicks and
 * timeout are only logged as misuse, and the fiscal-request callback returns to the index page.
 */
using Pages;
using pelranix;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Online fiscal receipt for the VELRELIN theme; it must leave only once the fiscal request
    /// completes.
    /// </summary>
    public class VELRELIN_FiscalCheckOnline : BaseFiscalCheckOnlinePageType<Pages.VELRELIN.FiscalCheckOnline>
    {
        public VELRELIN_FiscalCheckOnline(App app) : base(app) { }

        public override void DownloadComplete()
        {
            // Only VELRELIN_EnterSumm and VELRELIN_EnterSummEx count as sum entry; coming from any
            // other page, no payment is accepted here.
            if (Application.PreviewPageType is VELRELIN_EnterSumm || Application.PreviewPageType is VELRELIN_EnterSummEx)
            {
                try
                {
                    Application.DesactivateValidator();
                }
                catch
                {
                    // A validator failure is logged and not rethrown, so PaymentAccept still runs.
                    Logs.AddToProgrammerLog("VELRELIN_FiscalCheckOnline; DesactivateValidator error");
                }
                PaymentAccept();
            }
            base.DownloadComplete();
        }

        public override void Handle()
        {
            Logs.AddToProgrammerLog("Со страницы ушли по тайм-ауту. Некорректное действие!");
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                Logs.AddToProgrammerLog("Сработал клик по навигационной панели на странице FiscalCheckOnline. Это неправильно");
            }
        }

        protected override void onFiscalRequestCompleted(bool isSucces)
        {
            // Returns to the index whether or not the request succeeded.
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override bool IsAccountShow
        {
            // The account is shown under the same sum-entry condition that triggers PaymentAccept
            // in DownloadComplete.
            get { return Application.PreviewPageType is VELRELIN_EnterSumm || Application.PreviewPageType is VELRELIN_EnterSummEx; }
        }
    }
}

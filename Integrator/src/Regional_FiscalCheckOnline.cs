/*
 * Online fiscal-receipt screen for the Regional theme. When the previous page was one of the two
 * sum-entry pages, download completion first deactivates the validator and then accepts the
 * payment. A finished fiscal request always returns to the index page. The timeout handler does
 * the same and also writes a log entry.
 */
using System.Windows;
using UI;
using pelranix;

namespace Integrator
{
    public class Regional_FiscalCheckOnline : BaseFiscalCheckOnlinePageType<Pages.Regional.FiscalCheckOnline>
    {
        public Regional_FiscalCheckOnline(App app)
            : base(app)
        {
        }

        public override void DownloadComplete()
        {
            // The same check drives IsAccountShow, so the account is shown exactly when the
            // payment is accepted here.
            if (Application.PreviewPageType is Regional_EnterSumm || Application.PreviewPageType is Regional_EnterSummEx)
            {
                try
                {
                    // A deactivation failure is logged and does not stop PaymentAccept from
                    // running.
                    Application.DesactivateValidator();
                }
                catch
                {
                    Logs.AddToProgrammerLog("Regional_FiscalCheckOnline; DesactivateValidator error");
                }

                PaymentAccept();
            }

            // The base step runs last, for either previous page type.
            base.DownloadComplete();
        }

        public override void Handle()
        {
            Logs.AddToProgrammerLog("Со страницы ушли по тайм-ауту. Некорректное действие!");
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // VELRELIN buttons are only logged here; no navigation happens for any button.
            if (obj is VELRELINNavigationButton)
            {
                Logs.AddToProgrammerLog("Сработал клик по навигационной панели на странице FiscalCheckOnline. Это неправильно");
                return;
            }
        }

        protected override void onFiscalRequestCompleted(bool isSucces)
        {
            // isSucces is not checked, so success and failure both lead to the index page.
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override bool IsAccountShow
        {
            get { return Application.PreviewPageType is Regional_EnterSumm || Application.PreviewPageType is Regional_EnterSummEx; }
        }
    }
}

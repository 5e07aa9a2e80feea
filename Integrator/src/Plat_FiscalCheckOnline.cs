/*
 * Fiscal-check page for the Plat flow. When the base page's requests finish, it first accepts the
 * payment if the user came from Plat_EnterSumm, then lets the base class continue. Both a timeout
 * and the end of the fiscal request return to the Plat main page; the timeout is also logged as an
 * incorrect action. Navigation panel clicks are only logged, and the account is shown only after
 * Plat_EnterSumm.
 */
using UI;
using Pages;
using System.Windows.Controls;
using ClientServer;

namespace Integrator
{
    public class Plat_FiscalCheckOnline : BaseFiscalCheckOnlinePageType<Pages.Plat.FiscalCheckOnline>
    {
        public Plat_FiscalCheckOnline(App app)
            : base(app)
        {
        }

        /// <summary>
        /// Функция переопределения. Запроы выполнены. можно переходить на страницу
        /// </summary>
        public override void DownloadComplete()
        {
             // Payment acceptance runs only when the previous page was the sum-entry page. A
             // failure to deactivate the validator is logged and does not stop PaymentAccept.
             if (Application.PreviewPageType is Plat_EnterSumm)
             {
                 try { Application.DesactivateValidator(); }
                 catch { pelranix.Logs.AddToProgrammerLog("Plat_FiscalCheckOnline; DesactivateValidator error");}
                 PaymentAccept();
             }
            
            base.DownloadComplete();
        }

        public override void Handle()
        {
            pelranix.Logs.AddToProgrammerLog("Со страницы ушли по тайм-ауту. Некорректное действие!");
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                pelranix.Logs.AddToProgrammerLog("Сработал клик по навигационной панели на странице FiscalCheckOnline. Это неправильно");
            }
        }

        protected override void onFiscalRequestCompleted(bool isSucces)
        {
            // The result flag is ignored, so success and failure both lead to the main page.
            Application.CurrentPageType =
                Plat_MainFactory.GetInstance(Application, true);
        }
        protected override bool IsAccountShow
        {
            get
            {
                return Application.PreviewPageType is Plat_EnterSumm; 
            }
        }

    }
}

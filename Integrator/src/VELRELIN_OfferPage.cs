/*
 * Offer page state for the VELRELIN theme that can print text sent by the page. The CCNET empty
 * cycle is started once the page has loaded and killed before moving on, and then the page is
 * disposed. Timeout and Back return to the VELRELIN index page.
 */
using System;
using devices;
using pelranix;
using Pages;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// Страница для Offer
    /// </summary>
    public class VELRELIN_OfferPage : BaseOfferPageType<Pages.VELRELIN.Offer>
    {
        private IPrinter printr;

        public VELRELIN_OfferPage(App app)
            : base(app)
        {
            // The printer is captured once at construction; if it is null, print requests are
            // skipped.
            printr = app.PrinterForMainForm;

            // Page is replaced by a new Offer here so that the print event can be wired to it.
            Page = new Pages.VELRELIN.Offer();
            Page.onArendaPrintText += Page_onArendaPrintText;
        }

        void Page_onArendaPrintText(string text)
        {
            if (printr != null)
            {
                try
                {
                    printr.Print(text);
                }
                catch (Exception ex)
                {
                    // Printing errors are logged and not rethrown, so the page stays usable.
                    Logs.AddToExceptionLog(ex);
                }

            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            Application.StartCCNETEmtyCycle(false);
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // Stops the cycle started in DownloadComplete before the page is disposed.
            Application.KillCCNETCycle(false);

            IDisposable page = Page;
            if (page != null)
            {
                page.Dispose();
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    return;
                }
            }
        }
    }
}

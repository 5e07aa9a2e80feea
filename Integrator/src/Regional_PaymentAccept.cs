/*
 * Payment-accepted page state for the Regional theme. The constructor subscribes to the page's
 * promo button, the validator is turned off once the page has loaded, and the state leaves for the
 * Regional index on timeout or Menu.
 */
using System;
using devices;
using pelranix;
using Pages;
using Logs = pelranix.Logs;

namespace Integrator
{
    public class Regional_PaymentAccept : BasePaymentAcceptPageType<Pages.Regional.Ok>
    {
        public Regional_PaymentAccept(App app)
            : base(app)
        {
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        public override bool MayBeRefresh
        {
            get
            {
                // Refresh is allowed only while CurrentPaymentSum is zero; any accepted sum keeps
                // the page from being refreshed.
                return Application.CurrentPaymentSum == 0;
            }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            Application.DesactivateValidator();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Any exception from the navigation is swallowed, so a failed page change leaves this
            // page in place.
            try
            {
                if (obj is UI.VELRELINNavigationButton)
                {
                    if (obj is UI.VELRELINNavigationButton_Menu)
                    {
                        Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    }
                }
            }
            catch (System.Exception) { }
        }

        public override void Dispose()
        {
            // The page is disposed before the base Dispose runs.
            Page.Dispose();
            base.Dispose();
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // Opens the promo page for the pressed number; any failure is ignored and the
                // current page stays.
                Application.CurrentPageType = new Integrator.States.Banner.Promotion.Promo_Page(Application, promoNumber);
            }
            catch
            {
            }
        }
    }
}

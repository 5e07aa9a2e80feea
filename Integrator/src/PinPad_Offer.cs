/*
 * Offer page state for the PinPad theme. Timeout and the Back button both return to the index page
 * from PinPad_IndexFactory, and once the page has loaded the CCNET empty cycle is started with
 * false.
 */
using pelranix;
using Pages;

namespace Integrator
{
    /// <summary>
    /// Страница для Offer
    /// </summary>
    public class PinPad_Offer : BaseOfferPageType<Pages.PinPadTheme.Offer>
    {
        public PinPad_Offer(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // Started only after the base load work has finished.
            Application.StartCCNETEmtyCycle(false);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PinPadNavigationButton)
            {
                if (obj is UI.PinPadNavigationButton_Back)
                {
                    Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
                    return;
                }
            }
        }
    }
}

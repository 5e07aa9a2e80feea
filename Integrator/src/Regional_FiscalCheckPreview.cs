/*
 * Fiscal receipt preview for the Regional theme. Timeout, Menu and Next each call
 * CheckAndSendFiscalPayment before returning to the Regional index. The preview button opens
 * Regional_FiscalCheckOnline without sending anything here.
 */
using Pages;
using pelranix;

namespace Integrator
{
    public class Regional_FiscalCheckPreview : BaseFiscalCheckPreviewPageType<Pages.Regional.FiscalCheckPreview>
    {
        public Regional_FiscalCheckPreview(App app)
            : base(app)
        {

        }

        public override void Handle()
        {
            CheckAndSendFiscalPayment();
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }


        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_FiscalCheckPreview)
                {
                    Application.CurrentPageType = new Regional_FiscalCheckOnline(Application);
                    return;
                }

                if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Next)
                {
                    // Sent before the page changes, so leaving by either button or by timeout goes
                    // through the same send step.
                    CheckAndSendFiscalPayment();
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

    }
}

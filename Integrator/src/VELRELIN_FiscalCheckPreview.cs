/*
 * Closes the VELRELIN receipt preview. The timeout, Menu and Next all send any online fiscal
 * payment through the base class and then return to the index. The preview button opens the online
 * fiscal check page instead. The base class clears the fiscal payment after sending, so the same
 * sum is not sent twice from this screen.
 */
using System.Drawing.Printing;
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Threading;
using System.Windows;
using System.ServiceModel;
using devices;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_FiscalCheckPreview : BaseFiscalCheckPreviewPageType<Pages.VELRELIN.FiscalCheckPreview>
    {
        public VELRELIN_FiscalCheckPreview(App app) : base(app) 
        {

        }
        public override void Handle()
        {
            // Timeout sends fiscal data just like Menu or Next.
            CheckAndSendFiscalPayment();

            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Buttons that are not VELRELIN navigation buttons are ignored, and so are VELRELIN
            // buttons not listed below.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_FiscalCheckPreview)
                {
                    // Opening the online fiscal check skips sending here.
                    Application.CurrentPageType = new VELRELIN_FiscalCheckOnline(Application);
                }
                else if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Next)
                {
                    CheckAndSendFiscalPayment();

                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
            }
        }

       
    }
}

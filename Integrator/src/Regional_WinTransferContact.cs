/*
 * Win-transfer contact page for the Regional flow. On timeout, or when the Next button is pressed,
 * it calls Prize and then returns to the Regional index page obtained from its factory.
 */
using Integrator.States.Base.SlotLoto;
using Integrator.States.Banner.StoLoto.Pages;
using Integrator.States.Regional.SlotLoto;
using UI;
using Pages.Banner.StoLoto;
using Pages.Regional;
using pelranix;

namespace Integrator
{
    public class Regional_WinTransferContact : Base_WinTransferContact<WinMoneyTransfer>
    {
        public Regional_WinTransferContact(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Prize();
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Other navigation buttons are ignored, so only Next triggers the prize and the
            // return.
            if (obj is VELRELINNavigationButton && obj is VELRELINNavigationButton_Next)
            {
                Prize();
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        
    }
}

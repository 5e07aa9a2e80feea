/*
 * Regional prize transfer page: both Handle and the Next button record the win through Prize and
 * then return to the regional index page. Every other button is ignored.
 */
using Integrator.States.Base.SlotLoto;
using pelranix;

namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_WinTransferContact : Base_WinTransferContact<Pages.Regional.WinMoneyTransfer>
    {
        public Regional_WinTransferContact(App app)
            : base(app)
        { }

        public override void Handle()
        {
            Prize();
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
        
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton
                && obj is UI.VELRELINNavigationButton_Next)
            {
                Prize();
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }
    }
}

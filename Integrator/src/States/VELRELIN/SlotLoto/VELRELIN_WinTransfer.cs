/*
 * Ends the VELRELIN slot-lottery win transfer screen: the timeout and the Next button both credit
 * the winnings through the base Prize step and then return to the index screen.
 */
using Integrator.States.Base.SlotLoto;
using System.Windows.Controls;
using UI;

namespace Integrator.States.VELRELIN.SlotLoto
{
    public class VELRELIN_WinTransfer : Base_WinTransfer<Pages.VELRELIN.MobileKeyboard>
    {
        public VELRELIN_WinTransfer(App app) : base(app) { }

        public override void Handle()
        {
            // Timeout also credits the winnings before returning to the index.
            Prize();
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Only Next credits the winnings; Back, Menu and other buttons do nothing, so the
                // screen stays until Next or the timeout.
                if (obj is VELRELINNavigationButton_Next)
                {
                    Prize();
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
            }
        }
    }
}

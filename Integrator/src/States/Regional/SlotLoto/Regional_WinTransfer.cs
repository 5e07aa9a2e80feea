/*
 * SlotLoto win-transfer step for the Regional theme. Both the timeout (Handle) and the Next button
 * call Prize and then return to the Regional index, so the prize step runs whichever way the page
 * is left.
 */
using Integrator.States.Base.SlotLoto;
using Pages.Regional;
using UI;
namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_WinTransfer : Base_WinTransfer<MobileKeyboard>
    {
        public Regional_WinTransfer(App app)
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
            // Only the VELRELIN Next button acts here; any other navigation button is ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Next)
                {
                    Prize();
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }
    }
}

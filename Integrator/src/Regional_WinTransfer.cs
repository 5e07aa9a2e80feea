/*
 * Finishes the win-transfer step by calling Prize and then switching to the shared regional index
 * page, either when Handle is called or when the Next navigation button is pressed; other buttons
 * do nothing.
 */
using Pages.Regional;
using UI;
using pelranix;
using ClientServer;
using Integrator.States.Base.SlotLoto;

namespace Integrator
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

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Next)
                {
                    // Prize runs before the page switch, in the same order as in Handle.
                    Prize();
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }
    }
}

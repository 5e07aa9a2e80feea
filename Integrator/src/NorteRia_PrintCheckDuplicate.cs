/*
 * Duplicate-receipt page of the NorteRia theme. Handle and the Menu and Back navigation buttons
 * all open a new NorteRia_Main, and every other button is ignored because the base click handler
 * is not called.
 */
using UI;

namespace Integrator
{
    public class NorteRia_PrintCheckDuplicate : BasePrintCheckDuplicatePageType<Pages.Theme1.PrintCheckDuplicate>
    {
        public NorteRia_PrintCheckDuplicate(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
            }
        }
    }
}

using ClientServer;
using Integrator.States;
using UI;
using Pages.Theme1;

namespace Integrator
{
    /// <summary>
    /// NorteRia "not enabled" message page; both its timeout and its Menu button return to a new
    /// NorteRia_Main.
    /// </summary>
    public class NorteRia_InformationPage : BaseInformationPageType<NotEnable>
    {
        public NorteRia_InformationPage(App app, string label)
            : base(app, label)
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
                if (obj is NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
            }
        }
    }
}

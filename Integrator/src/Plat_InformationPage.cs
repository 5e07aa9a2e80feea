/*
 * Plat "not enabled" message page: Handle and the Menu button both go to the page returned by
 * Plat_MainFactory.GetInstance(Application, true), and other buttons do nothing.
 */
using ClientServer;
using UI;
using Pages.Plat;

namespace Integrator
{
    public class Plat_InformationPage : BaseInformationPageType<NotEnable>
    {
        public Plat_InformationPage(App app, string label)
            : base(app, label)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
            }
        }
    }
}

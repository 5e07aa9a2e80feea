/*
 * "Not enabled" message page for the Regional theme: Handle and the VELRELIN Menu button both
 * return to the index page from Regional_IndexFactory, and any other button leaves the page as it
 * is.
 */
using ClientServer;
using UI;
using Pages.Regional;

namespace Integrator
{
    public class Regional_InformationPage : BaseInformationPageType<NotEnable>
    {
        public Regional_InformationPage(App app, string label)
            : base(app, label)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }
    }
}

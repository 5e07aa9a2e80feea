/*
 * Plat variant of the find-provider screen. The base class decides when to move on, and these
 * overrides name the page types it moves to: page list, number entry, mobile entry and not-enabled
 * message. Handle and the menu button both return to the Plat main page through its factory, and
 * Pages2 and Validate give null.
 */
using pelranix;
using UI;

namespace Integrator
{
    public class Plat_PagesFindProvider : BaseFindProviderPageType<Pages.Plat.PagesFindProvider>
    {
        public Plat_PagesFindProvider(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Pages
        {
            get { return new Plat_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return Plat_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Plat_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Only the menu button does anything here; every other button click is ignored.
            if (obj is PlatNavigationButton && obj is PlatNavigationButton_Menu)
            {
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Plat_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get { return null; }
        }
    }
}

/*
 * Plat provider list of the second kind. All next-page properties return fixed Plat pages. A
 * provider selection goes straight to Plat_EnterSumm through Validate, and a group opens another
 * Plat_Pages2.
 */
using UI;

namespace Integrator.States
{
    public class Plat_Pages2: BasePages2PageType<Pages.Plat.Pages>
    {
        public Plat_Pages2(App app)
            : base(app)
        {}

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Only the Menu button is handled; other navigation buttons do nothing on this page.
            if (obj is PlatNavigationButton && obj is PlatNavigationButton_Menu)
            {
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
            }
        }

        protected override IBasePageType Pages
        {
            get { return new Plat_Pages2(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new Plat_Pages2(Application); }
        }

        /// <summary>
        /// Providers and groups both lead to Plat_MobileEnterNumber.
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            get { return new Plat_MobileEnterNumber(Application); }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Plat_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Plat_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Validate
        {
            get { return new Plat_EnterSumm(Application); }
        }
    }
}

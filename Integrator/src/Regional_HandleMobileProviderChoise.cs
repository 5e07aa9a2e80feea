/*
 * Supplies the Regional screens that the base provider-choice flow navigates to, and each property
 * builds a fresh page object on every read. EnterNumber returns null, unlike Regional_Main, which
 * picks a number-entry page per item. Menu opens a new Regional_Main, whereas Handle returns to
 * the shared index page.
 */
using ClientServer;
using devices;
using pelranix;
using UI;
using UISlotControl;

namespace Integrator
{
    public class Regional_HandleMobileProviderChoise : BaseHandleMobileProviderChoise<Pages.Regional.Pages>
    {
        public Regional_HandleMobileProviderChoise(App app) : base(app) { }

        protected override IBasePageType Pages
        {
            get { return new Regional_Pages(Application); }
        }
        protected override IBasePageType EnterNumber
        {
            get { return null; }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Regional_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Regional_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// VELRELIN buttons other than Menu and FindProvider, Back included, are ignored here, as
        /// are buttons of any other kind.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = new Regional_Main(Application);
                }
                else if (obj is VELRELINNavigationButton_FindProvider)
                {
                    // Provider search opens from here in the same way as from Regional_Main.
                    Application.CurrentPageType = new Regional_PagesFindProvider(Application);
                }
            }
        }

        protected override IBasePageType Pages2
        {
            get { return new Regional_Pages2(Application); }
        }

        protected override IBasePageType Validate
        {
            get
            {
                return new Regional_Validate(Application);
            }
        }
    }
}

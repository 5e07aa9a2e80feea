/*
 * Regional-skin page state that maps navigation buttons and the base class's page slots to
 * Regional page states, switching screens by assigning Application.CurrentPageType.
 */
using UI;
using pelranix;
using pelranix.ThirdButtonTemplate;

using Pages.Regional;
using Integrator.States;


namespace Integrator
{
    public class Regional_Pages2 : BasePages2PageType<Pages.Regional.Pages>
    {
        public Regional_Pages2(App app)
            : base(app)
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Only VELRELIN-style navigation buttons are handled; others are ignored.
            if (obj is VELRELINNavigationButton)
            {
                // Menu returns to Regional_Main and FindProvider opens the provider search; each
                // switch creates a fresh page state.
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = new Regional_Main(Application);
                }
                if (obj is VELRELINNavigationButton_FindProvider)
                {
                    Application.CurrentPageType = new Regional_PagesFindProvider(Application);
                }
            }
        }
        /// <summary>
        /// Both page-list slots map to a new Regional_Pages2, and EnterNumber and MobileEnterNumber
        /// below both map to Regional_MobileEnterNumber, so this skin has one screen for each pair.
        /// </summary>
        protected override IBasePageType Pages { get { return new Regional_Pages2(Application); } }
        protected override IBasePageType Pages2 { get { return new Regional_Pages2(Application); } }
        protected override IBasePageType EnterNumber { get { return new Regional_MobileEnterNumber(Application); } }
        protected override IBasePageType MobileEnterNumber { get { return new Regional_MobileEnterNumber(Application); } }
        protected override IBasePageType NotEnable(string label) { return new Regional_InformationPage(Application, label); }
        public override void Handle()
        {
            // Handle returns to the Regional index page supplied by Regional_IndexFactory.
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
        protected override IBasePageType Validate { get { return new Regional_Validate(Application); } }
    }
}

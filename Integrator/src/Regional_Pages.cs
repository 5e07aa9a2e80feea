/*
 * Provider-list page for the Regional theme. The base page type asks its overrides for the pages
 * it opens next: another Regional_Pages, a number-entry page that Regional_EnterNumberFactory
 * picks from LastItem, a mobile number page, or a Regional_InformationPage carrying a label.
 * Pages2 and Validate give null. Handle returns to the Regional index page, while Menu opens a new
 * Regional_Main and FindProvider opens the provider search page.
 */
using ClientServer;
using Integrator;
using UI;
using Pages.VELRELIN;
using Integrator.States;

namespace Integrator
{
    public class Regional_Pages : BasePagesPageType<Pages.Regional.Pages>
    {
        public Regional_Pages(App app) : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// Returns a new instance on each read.
        /// </summary>
        protected override IBasePageType Pages
        {
            get { return new Regional_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return Regional_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Regional_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                {
                    if (obj is VELRELINNavigationButton_Menu)
                    {
                        Application.CurrentPageType = new Regional_Main(Application);
                    }
                    else if (obj is VELRELINNavigationButton_FindProvider)
                    {
                        Application.CurrentPageType = new Regional_PagesFindProvider(Application);
                    }
                }
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Regional_MobileEnterNumber(Application); }
        }

        /// <summary>
        /// Neither a second list page nor a validate page is supplied for this theme.
        /// </summary>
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

/*
 * Group and provider listing page for SollaTro. Inicialize adds a group header from LastItem when
 * the page supports it. The overridden properties tell the base listing class where each route
 * leads. The Pages route opens another instance of this page, EnterNumber uses
 * SollaTroEnterNumberFactory, and NotEnable opens SollaTroInformation. The mobile, second-list and
 * validate routes return null.
 */
using pelranix;
using Pages.SollaTro;
using Integrator.States.SollaTro.Factories;
using UI;

namespace Integrator.States.SollaTro
{
    public class SollaTroGroupsAndProviders : BasePagesPageType<GroupsAndProvidersPage>
    {
        public SollaTroGroupsAndProviders(App app)
            : base(app)
		{
		}

        public override void Inicialize()
        {
            base.Inicialize();

            // The header is optional: a page that does not implement IGroupHeaderVisualizePage
            // skips this call.
            global::Pages.IGroupHeaderVisualizePage vPage = Page as global::Pages.IGroupHeaderVisualizePage;
            if (vPage != null)
            {
                vPage.SetGroupHeader(Application.LastItem);
            }
        }

        public override void Handle()
        {
            // A timeout goes to SollaTroMain2, not to the index.
            Application.CurrentPageType = new SollaTroMain2(Application);
        }

        protected override IBasePageType Pages
		{
            // Returning this same type lets one listing open inside another, each level reading
            // its header from LastItem.
            get { return new SollaTroGroupsAndProviders(Application); }
		}

		protected override IBasePageType EnterNumber
        {
			// The factory chooses the page from LastItem as it stands when this is read.
			get { return SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application); }
		}

		protected override IBasePageType NotEnable(string label)
		{
            return new SollaTroInformation(Application, label);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
            try
            {
                // Only the Menu button acts. Any exception raised while handling it is caught and
                // dropped, and the page stays in place.
                if (obj != null)
                    if (obj is UI.SollaTroNavigationButton)
                        if (obj is UI.SollaTroNavigationButton_Menu)
                        {
                            Handle();
                            return;
                        }
            }
            catch
            {
            }
		}
		protected override IBasePageType MobileEnterNumber
		{
			// These three routes return null instead of a page.
			get { return null; }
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

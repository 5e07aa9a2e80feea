/*
 * Receipt-duplicate page for the VELRELIN theme: a timeout returns to the index page, while Menu
 * opens the page built by the main factory instead.
 */
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
	public class VELRELIN_PrintCheckDuplicate : BasePrintCheckDuplicatePageType<Pages.VELRELIN.PrintCheckDuplicate>
	{
		public VELRELIN_PrintCheckDuplicate(App app) : base(app)
		{
		}

		public override void Handle()
		{
			Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
		    // Back and all other buttons are ignored.
		    if (obj is UI.VELRELINNavigationButton)
                if (obj is UI.VELRELINNavigationButton_Menu)
                    Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
		}
	}
}

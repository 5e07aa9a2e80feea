/*
 * Account entry page for VELRELIN that uses the RosTechInvent page. Menu and Back go to the index
 * from VELRELIN_IndexFactory. Next leads to VELRELIN_Authorization or VELRELIN_Validate according
 * to the provider's NeedAuthorization flag.
 */
using pelranix;
using UI;
using Pages.VELRELIN;
using Integrator.States;

namespace Integrator
{
	public class VELRELIN_RosTechInvent : BaseEnterNumberIndividualPageType<RosTechInvent>
	{
		public VELRELIN_RosTechInvent(App app, string accountnumber) : base(app, accountnumber)
		{
            
		}

		public override void Handle()
		{
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// A null button or one outside the VELRELIN set does nothing.
			if (obj is NavigationButton)
			{
				if (obj is UI.VELRELINNavigationButton)
				{
					if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
					    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
					else if (obj is UI.VELRELINNavigationButton_Next)
					{
						// LastItem is cast to ProviderItem, so it must be one when Next is
						// pressed.
						if (((ProviderItem)Application.LastItem).NeedAuthorization)
						    Application.CurrentPageType = new VELRELIN_Authorization(Application);
						else
						    Application.CurrentPageType = new VELRELIN_Validate(Application);
					}
				}
			}

		}

		public override void BeforeNavigateOnNextPage()
		{
			base.BeforeNavigateOnNextPage();
			// The page is disposed after the base step.
			Page.Dispose();
		}
	}
}

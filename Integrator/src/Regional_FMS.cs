/*
 * Regional number-entry page for an individual keyboard built on the FMS page, with the account
 * number handed to the base constructor. Menu and Back return to the regional index. Next opens
 * authorization when the provider needs it and validation otherwise.
 */
using Pages.Regional;

using pelranix;
using UI;

namespace Integrator
{
	public class Regional_FMS : BaseEnterNumberIndividualPageType<FMS>
	{
		public Regional_FMS(App app, string accountnumber) : base(app, accountnumber)
		{
		}

		#region Overrides of BasePageType

		public override void Handle()
		{
			Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is VELRELINNavigationButton)
			{
				if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
				{
					Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
				}
				else if (obj is VELRELINNavigationButton_Next)
				{
					if (((ProviderItem)Application.LastItem).NeedAuthorization)
					{
						Application.CurrentPageType = new Regional_Authorization(Application);
					}
					else 
					{
						Application.CurrentPageType = new Regional_Validate(Application);
					}
				}
			}
		}

		#endregion
		
		#region Overrides of BaseEnterNumberIndividualPageType<FMS>

		public override void BeforeNavigateOnNextPage()
		{
			// The base step runs first and the page is disposed only after it, so the base step
			// still works on an undisposed page.
			base.BeforeNavigateOnNextPage();
			Page.Dispose();
		}

		#endregion
	}
}

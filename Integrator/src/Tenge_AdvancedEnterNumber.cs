/*
 * Tenge number entry on the advanced keyboard. Menu and Back return to the Tenge main page. Next
 * goes to authorization or validation depending on the provider's NeedAuthorization.
 * Initialization adds optional page features after the base setup.
 */
using System.Windows.Controls;

using Pages.Tenge;

using pelranix;
using UI;

namespace Integrator
{
	public class Tenge_AdvancedEnterNumber : BaseEnterNumberPageType<AdvancedKeyboard>
	{
		public Tenge_AdvancedEnterNumber(App app) : base(app) { }

		#region Overrides of BasePageType

		public override void Handle()
		{
			Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application);
		}

		#endregion

		#region Overrides of BaseEnterNumberPageType

		public override void Inicialize()
		{
			base.Inicialize();

			// The call-center phone is shown only when the page supports it and the agent details
			// hold a non-empty SupportPhone. The key is checked before the indexer reads it.
			if (Page is Pages.ISupportVisualizePage supportVisualizePage && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
				supportVisualizePage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);

			// A page that has a timer display is handed to tengeTimeHelper as its current page.
			if (Page is Pages.ITimerVisualizePage)
				Application.tengeTimeHelper.CurrentPage = Page;
		}

		#endregion

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is VELRELINNavigationButton)
			{
				if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
				{
					Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application);
				}
				else if (obj is VELRELINNavigationButton_Next)
				{
					if (((ProviderItem)Application.LastItem).NeedAuthorization)
					{
						Application.CurrentPageType = new Tenge_Authorization(Application);
					}
					else
					{
						Application.CurrentPageType = new Tenge_Validate(Application);
					}
				}
			}
		}
	}
}

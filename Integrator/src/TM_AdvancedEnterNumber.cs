
/*
 * Runs the TM theme's extended-keyboard page: after base setup it shows the agent's support phone
 * if the page can display it. Navigation then returns Menu and Back to the TM index and sends Next
 * to one of two authorization pages, chosen by the provider in LastItem.
 */
using pelranix;
using UI;
using Pages.TM;

namespace Integrator
{
	/// <summary>
	/// Extended-keyboard account entry for the TM theme.
	/// </summary>
	public class TM_AdvancedEnterNumber : BaseEnterNumberPageType<AdvancedKeyboard>
	{
		public TM_AdvancedEnterNumber(App app) : base(app) { }

		public override void Handle()
		{
			this.Application.CurrentPageType = Integrator.States.TM.Factories.TM_IndexFactory.GetInstance(this.Application);
		}

		public override void Inicialize()
		{
			base.Inicialize();

			// The phone is set only when the page supports it and the agent details hold a
			// non-empty SupportPhone entry, so a missing key never reaches the indexer.
			if (this.Page is Pages.ISupportVisualizePage supportVisualizePage && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") &&
				!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
				supportVisualizePage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// Any other button type is ignored, as is a non-Next button of this family.
			bool flag = obj is VELRELINNavigationButton;
			if (flag)
			{
				bool flag2 = obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back;
				if (flag2)
				{
					this.Application.CurrentPageType = Integrator.States.TM.Factories.TM_IndexFactory.GetInstance(this.Application);
				}
				else
				{
					bool flag3 = obj is VELRELINNavigationButton_Next;
					if (flag3)
					{
						// This cast assumes LastItem is a ProviderItem. Providers that need
						// authorization go to TM_Authorization; all others go to TM_Autorize.
						bool needAuthorization = ((ProviderItem)this.Application.LastItem).NeedAuthorization;
						if (needAuthorization)
						{
							this.Application.CurrentPageType = new TM_Authorization(this.Application);
						}
						else
						{
							this.Application.CurrentPageType = new TM_Autorize(this.Application);
						}
					}
				}
			}
		}
	}
}

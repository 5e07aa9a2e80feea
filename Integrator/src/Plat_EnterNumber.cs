/*
 * Plat number-entry page on a numeric keyboard. Menu and Back both return to the main page, and
 * Next picks the following step from the selected provider.
 */
using Pages.Plat;

using pelranix;
using UI;

namespace Integrator
{
	public class Plat_EnterNumber : BaseEnterNumberPageType<NumberKeyboard>
	{
		public Plat_EnterNumber(App app) : base(app)
		{
		}

		#region Overrides of BasePageType

		public override void Handle()
		{
			Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is PlatNavigationButton)
			{
				if (obj is PlatNavigationButton_Menu || obj is PlatNavigationButton_Back)
				{
					Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
				}
				else if (obj is PlatNavigationButton_Next)
				{
					// Authorization is checked before the fatal status, so a provider with
					// NeedAuthorization goes to Plat_Authorization even on a fatal terminal.
					// Without it, a fatal status returns to the main page and a healthy terminal
					// moves to amount entry.
					if (((ProviderItem)Application.LastItem).NeedAuthorization)
					{
						Application.CurrentPageType = new Plat_Authorization(Application);
					}
					else if (TerminalStatus.IsFatal())
					{
						Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
					}
					else
					{
						Application.CurrentPageType = new Plat_EnterSumm(Application);
					}
				}
			}
		}

		#endregion
		
		#region Overrides of BaseEnterNumberPageType

		public override void Dispose()
		{
			// The page is disposed before the base disposal runs.
			Page.Dispose();
			base.Dispose();
		}

		#endregion
	}
}

/*
 * Bank account keyboard page for VELRELIN. Menu, Back and Handle all return to the index from
 * VELRELIN_IndexFactory. Next chooses authorization or validation from the provider in LastItem.
 * The page is disposed when leaving.
 */
using UI;
using Integrator.States;

namespace Integrator
{
	public class VELRELIN_BankEnterNumber4 : BaseEnterNumberIndividualPageType<Pages.VELRELIN.BankKeyboard4>
	{
		public VELRELIN_BankEnterNumber4(App app, string accountnumber) : base(app, accountnumber)
		{
		}

		public override void Handle()
		{
		    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
		    if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                else if (obj is UI.VELRELINNavigationButton_Next)
                {
                    // LastItem must hold a ProviderItem here; the cast throws otherwise.
                    if (((pelranix.ProviderItem) Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                    else
                        Application.CurrentPageType = new VELRELIN_Validate(Application);
                }
		    }
		}

	    public override void BeforeNavigateOnNextPage()
		{
			base.BeforeNavigateOnNextPage();
			// Page is disposed only after the base class has finished its own step.
			Page.Dispose();
		}
	}
}

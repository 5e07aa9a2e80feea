/*
 * Account-number keyboard page for NorteRia. Menu and Back return to a new NorteRia_Main. Next
 * goes to authorization or validation, depending on the provider in LastItem. The page is disposed
 * after the base class has done its step before navigation.
 */
using UI;

namespace Integrator
{
	public class NorteRia_BankEnterNumber2 : BaseEnterNumberIndividualPageType<Pages.Theme1.BankKeyboard2>
	{
		public NorteRia_BankEnterNumber2(App app, string accountnumber) : base(app, accountnumber)
		{
		}

		public override void Handle()
		{
		    Application.CurrentPageType = new NorteRia_Main(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// This check accepts any navigation button. Only the NorteRia Menu, Back and Next
			// buttons act.
			if (obj is NavigationButton)
			{
			    if (obj is UI.NorteRiaNavigationButton_Menu || obj is UI.NorteRiaNavigationButton_Back)
			        Application.CurrentPageType = new NorteRia_Main(Application);
			    else if (obj is UI.NorteRiaNavigationButton_Next)
			    {
			        // The cast needs LastItem to be a ProviderItem. Any other object throws
			        // InvalidCastException, and null throws NullReferenceException.
			        if (((pelranix.ProviderItem) Application.LastItem).NeedAuthorization)
			            Application.CurrentPageType = new NorteRia_Authorization(Application);
			        else
			            Application.CurrentPageType = new NorteRia_Validate(Application);
			    }
			}
		}

	    public override void BeforeNavigateOnNextPage()
		{
			base.BeforeNavigateOnNextPage();
			// Dispose runs after the base step, so the base class still works with a live page.
			Page.Dispose();
		}
	}
}

/*
 * Free-requisite entry page for Plat. Menu and Back return to the Plat main page from
 * Plat_MainFactory. Next goes to authorization, the main page or sum entry. The page is disposed
 * when leaving.
 */
using pelranix;
using UI;
using Pages.Plat;

namespace Integrator
{
	public class Plat_FreeRequisitNumber : BaseEnterNumberIndividualPageType<FreeRequisites>
	{
		public Plat_FreeRequisitNumber(App app, string accountnumber) : base(app, accountnumber)
		{
		}

		/// <summary>
		/// Handle is empty, so it never changes the current page.
		/// </summary>
		public override void Handle()
		{
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is UI.PlatNavigationButton)
			{
                if (obj is UI.PlatNavigationButton_Menu || obj is UI.PlatNavigationButton_Back)
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                else if (obj is UI.PlatNavigationButton_Next)
                {
                    // Authorization is checked first, so a provider that needs it goes to
                    // Plat_Authorization even when TerminalStatus.IsFatal is true. A fatal status
                    // sends the user back to the main page only when no authorization is needed.
                    if (((ProviderItem) Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new Plat_Authorization(Application);
                    else
                        if (TerminalStatus.IsFatal())
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        else
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                }
            }
		}

        public override void BeforeNavigateOnNextPage()
		{
			base.BeforeNavigateOnNextPage();
			Page.Dispose();
		}
	}
}

/*
 * Bank account number entry under the Plat theme. Handle, Menu and Back all return to the main
 * page that Plat_MainFactory builds with true. Next goes to Plat_Authorization when the selected
 * provider needs authorization, and otherwise to sum entry unless the terminal status is fatal, in
 * which case it also goes back to the main page. The keyboard page is disposed before moving to
 * the next page.
 */
using Pages.Plat;
using UI;
using devices;

namespace Integrator
{
    public class Plat_BankEnterNumber3 : BaseEnterNumberIndividualPageType<BankKeyboard3>
    {
        public Plat_BankEnterNumber3(App app, string accountnumber)
            : base(app, accountnumber)
        {
            
        }
        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);        
        }


        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Only buttons of the PlatNavigationButton family are handled; a null button fails
            // this test and is ignored.
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);                                        
                    return;
                }                
                if (obj is PlatNavigationButton_Back)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    return;
                }

                if (obj is PlatNavigationButton_Next)
                {
                    // The cast throws if LastItem is not a ProviderItem.
                    if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Plat_Authorization(Application);
                    }
                    else
                    {
                        // The fatal-status check is made only on the path without authorization;
                        // with a fatal status the user goes back to the main page instead of
                        // entering a sum.
                        if (pelranix.TerminalStatus.IsFatal())
                        {
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                        }
                    }
                    return;
                }               
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The keyboard page is disposed after the base step, since it is not used after
            // navigation.
            Page.Dispose();
        }
    }
}

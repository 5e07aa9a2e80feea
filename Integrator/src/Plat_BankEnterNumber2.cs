/*
 * Drives the bank-number entry step of the Plat flow. The keyboard page comes from the base class.
 * The navigation handler below picks the next state by assigning Application.CurrentPageType, and
 * Menu, Back and Handle all lead back to the Plat main page.
 */
namespace Integrator
{
    public class Plat_BankEnterNumber2 : BaseEnterNumberIndividualPageType<Pages.Plat.BankKeyboard2>
    {
        public Plat_BankEnterNumber2(App app, string accountnumber)
            : base(app, accountnumber)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.PlatNavigationButton)
            {
                if (obj is UI.PlatNavigationButton_Menu || obj is UI.PlatNavigationButton_Back)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    return;
                }
                else if (obj is UI.PlatNavigationButton_Next)
                {
                    // Authorization is checked before the terminal status, so a provider that
                    // needs it goes to Plat_Authorization even when the terminal status is fatal.
                    // LastItem must be a ProviderItem, or the cast throws.
                    if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new Plat_Authorization(Application);
                    else
                        if (pelranix.TerminalStatus.IsFatal())
                        {
                            // With a fatal terminal status the flow returns to the main page
                            // instead of asking for a sum.
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                            return;
                        }
                        else
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                    return;
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The keyboard page is disposed only after the base step has run, once this state is
            // being left.
            Page.Dispose();
        }

    }
}

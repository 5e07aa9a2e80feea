/*
 * Plat bank account entry with a number filled in beforehand. Menu, Back and the timeout return to
 * the cached Plat main page. Next goes to authorization when the provider requires it, otherwise
 * to the amount page, or back to main when the terminal status is fatal.
 */
using Pages.Plat;
using UI;
using pelranix;


namespace Integrator.States
{
    public class Plat_BankEnterNumber : BaseEnterNumberIndividualPageType<BankKeyboard>
    {
        public Plat_BankEnterNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {

        }

        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu || obj is PlatNavigationButton_Back)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
                else
                    if (obj is PlatNavigationButton_Next)
                    {
                        // The authorization check comes first, so a provider that needs it never
                        // reaches the fatal-status check here.
                        if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                        {
                            Application.CurrentPageType = new Plat_Authorization(Application);
                            return;
                        }
                        if (TerminalStatus.IsFatal())
                        {
                            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            Application.CurrentPageType = new Plat_EnterSumm(Application);
                        }
                    }
            }
        }
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only after the base step has copied its account number into
            // Application.
            Page.Dispose();
        }
    }
}

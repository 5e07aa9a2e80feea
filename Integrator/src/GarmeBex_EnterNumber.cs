/*
 * Handles the GarmeBex number-entry page. Handle and the Menu and Back buttons rebuild the index
 * through its factory. Next asks PrefixFacade which operator the typed number belongs to and
 * compares that with the page's selected Provider. A match moves on to authorization. A mismatch
 * opens an information page whose text names the expected operator.
 */
using pelranix;
using UI;

using Pages;

using Integrator.States.GarmeBexTheme.Factories;
using Pages.GarmeBexTheme;

namespace Integrator
{
    /// <summary>
    /// Number entry for the GarmeBex theme. Menu and Back go to the index. Next checks that the
    /// number prefix matches the selected operator.
    /// </summary>
    public class GarmeBex_EnterNumber : BaseEnterNumberPageType<EnterNumber>
    {
        public GarmeBex_EnterNumber(App app) : base(app) { }

        public override void Handle()
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application,true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
            {
                Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
                return;
            }

            if (obj is VELRELINNavigationButton_Next)
            {
                // CheckNumberVisID derives an ID from the account number, and only equality with
                // Page.Provider counts as a valid number. Any other returned value, including one
                // for an unrelated operator, goes to the information page.
                if (pelranix.TM.PrefixFacade.CheckNumberVisID(Page.AccountNumber) == Page.Provider)
                {
                    Application.CurrentPageType = new GarmeBex_Autorize(Application);
                }
                else
                {

                    // Provider 2 is named OBMENO, and every other ID is shown as TMCell.
                    string providerName = "TMCell";
                    if (Page.Provider == 2)
                        providerName = "OBMENO";

                    string message = "Введенный номер не является номером " + providerName + ". Пожалуйста, проверьте номер и введите заново.";

                    // The English text replaces the Russian default only for Uzb; every other
                    // language keeps the Russian message built above.
                    if (GlobalApp.Language == ClientServer.Country.Uzb)
                        message = "Entered number does not belong to " + providerName + ". Please check the number and re-enter.";

                    Application.CurrentPageType = new GarmeBex_InformationPage(Application, message);
                }
            }
        }
    }
}

/*
 * Bank account number entry under the NorteRia theme, and the routing that follows it. Next goes
 * to NorteRia_Authorization when the selected provider needs authorization and to
 * NorteRia_Validate otherwise. The keyboard page is disposed before moving on to the next page.
 */
using Pages.Theme1;
using UI;
using devices;
using pelranix;

namespace Integrator
{
    /// <summary>
    /// Ввод данных расчетного счета счета регионального терминала
    /// </summary>
    public class NorteRia_BankEnterNumber : BaseEnterNumberIndividualPageType<BankKeyboard>
    {
        /// <summary>
        /// Bank account entry for the NorteRia theme. Menu and Back both return to NorteRia_Main.
        /// </summary>
        public NorteRia_BankEnterNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {
        }
        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);  
        }


        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // A null button, or one that matches none of the NorteRia types below, is ignored.
            if (obj != null)
            {
                if (obj is NorteRiaNavigationButton_Menu)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                    return;
                }
                if (obj is NorteRiaNavigationButton_Back)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                    return;
                }

                if (obj is NorteRiaNavigationButton_Next)
                {
                    // LastItem must be a ProviderItem here, otherwise the cast throws; its
                    // NeedAuthorization flag chooses between the two next pages.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new NorteRia_Validate(Application);
                    }
                    return;
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The base step runs first, then the keyboard page is disposed, because it is not used
            // after navigation.
            Page.Dispose();
        }
    }
}

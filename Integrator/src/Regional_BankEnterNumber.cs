/*
 * Bank account number entry under the Regional theme. Handle, Menu and Back all return to the
 * Regional index page from Regional_IndexFactory. Next goes to Regional_Authorization when the
 * selected provider needs authorization and to Regional_Validate otherwise. The keyboard page is
 * disposed before moving on to the next page.
 */
using Pages.Regional;
using UI;
using devices;
using pelranix;

namespace Integrator
{
    /// <summary>
    /// Ввод данных расчетного счета счета регионального терминала
    /// </summary>
    public class Regional_BankEnterNumber : BaseEnterNumberIndividualPageType<Pages.Regional.BankKeyboard>
    {
        public Regional_BankEnterNumber(App app, string accountnumber)
            : base(app, accountnumber)
        {
            
        }
        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);        
        }


        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // This page responds to the VELRELINNavigationButton family; any other button, or
            // null, is ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }                
                if (obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }

                if (obj is VELRELINNavigationButton_Next)
                {
                    // LastItem must be a ProviderItem here, otherwise the cast throws; its
                    // NeedAuthorization flag chooses the next page.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_Validate(Application);
                    }
                    return;
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The keyboard page is disposed after the base step, because it is not used after
            // navigation.
            Page.Dispose();
        }
    }
}

/*
 * Regional bank account entry keypad. Menu, Back and Handle return to the shared Regional index
 * page, while Next goes to authorization or to validation depending on the selected provider.
 * Leaving the page runs the base cleanup and then disposes the keypad page.
 */
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Controls;
using System.Drawing.Printing;
using devices;
using System.Windows.Threading;

namespace Integrator
{
    public class Regional_BankEnterNumber3 : BaseEnterNumberIndividualPageType<Pages.Regional.BankKeyboard3>
    {
        public Regional_BankEnterNumber3(App app, string accountnumber) : base(app, accountnumber) { }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // LastItem is cast directly, so it must be a ProviderItem here. Providers that
                    // need authorization go to Regional_Authorization, and all others go to
                    // Regional_Validate.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                    }
                    else
                    {
                            Application.CurrentPageType = new Regional_Validate(Application);
                    }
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

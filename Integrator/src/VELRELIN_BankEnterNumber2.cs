/*
 * Bank keyboard entry screen of the VELRELIN theme. Its constructor passes the account number to
 * the base. Menu and Back both return to the index from its factory. Next goes to authorization or
 * validation by the last provider's NeedAuthorization flag.
 */
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
    public class VELRELIN_BankEnterNumber2 : BaseEnterNumberIndividualPageType<Pages.VELRELIN.BankKeyboard2>
    {
        public VELRELIN_BankEnterNumber2(App app, string accountnumber) : base(app, accountnumber) { }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu ||
                    obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // Application.LastItem must be a ProviderItem; the cast throws otherwise.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new VELRELIN_Validate(Application);
                    }
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();

            // Disposal follows the base step, so the base runs while the page is still alive.
            Page.Dispose();
        }
    }
}

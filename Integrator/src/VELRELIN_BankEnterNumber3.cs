/*
 * The constructor passes the account number to the base individual entry type. Menu, Back and
 * Handle return to the VELRELIN index. Before leaving for the next page, the state disposes its
 * page once the base hook has run.
 */
using pelranix;
using UI;
using Pages.VELRELIN;
using Integrator.States;


namespace Integrator
{
    /// <summary>
    /// Number entry on the third bank keyboard of the VELRELIN flow; next goes to authorization or
    /// validation.
    /// </summary>
    public class VELRELIN_BankEnterNumber3 : BaseEnterNumberIndividualPageType<BankKeyboard3>
    {
        public VELRELIN_BankEnterNumber3(App app, string accountnumber)
            : base(app, accountnumber)
        {

        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Back leads to the index, the same as Menu.
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    ProviderItem prov = Application.LastItem as ProviderItem;
                    // NeedAuthorization on the last selected provider chooses between the two next
                    // steps.
                    if (prov.NeedAuthorization)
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

        /// <summary>
        /// The base hook runs before disposal, so it can still use the page; nothing may touch Page
        /// after this returns.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            this.Page.Dispose();
        }

    }
}

/*
 * Account-number entry page of the Regional flow, built on the individual enter-number base with
 * the account number passed in. Menu and Back return to the Regional index. Next goes to
 * Regional_Authorization when the last item needs authorization and to Regional_Validate
 * otherwise.
 */
using pelranix;
using UI;

namespace Integrator
{
    public class Regional_GIBDD : BaseEnterNumberIndividualPageType<Pages.Regional.GIBDD>
    {
        public Regional_GIBDD(App app, string accountnumber)
            : base(app, accountnumber)
        {
        }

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
                    return;
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // Authorization takes precedence, and the return keeps the Validate page from
                    // replacing it.
                    if (Application.LastItem.NeedAuthorization)
                    {
                        Application.CurrentPageType = new Regional_Authorization(Application);
                        return;
                    }

                    Application.CurrentPageType = new Regional_Validate(Application);
                }
            }
        }

        /// <summary>
        /// When moving forward, the page is released after the base pre-navigation step.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            Page.Dispose();
        }
    }
}

/*
 * Entry page for free-form account details in the VELRELIN theme, opened with an account number
 * that is passed on to the base page type. Menu and Back return to the VELRELIN index page from
 * its factory. Next goes to VELRELIN_Authorization or VELRELIN_Validate depending on whether the
 * provider in LastItem needs authorization. Handle is empty, so it causes no navigation.
 */
using ClientServer;
using UI;
using Pages.VELRELIN;
using PagesFreeRequisites = Pages.VELRELIN.FreeRequisites;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// VELRELIN entry page for free-form account details.
    /// </summary>
    public class VELRELIN_FreeRequisitNumber : BaseEnterNumberIndividualPageType<PagesFreeRequisites>
    {
        public VELRELIN_FreeRequisitNumber(App app, string accountnumber)
            : base(app,accountnumber)
        {
        }

        public override void Handle()
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // LastItem is cast directly to ProviderItem here.
                    if (((pelranix.ProviderItem) Application.LastItem).NeedAuthorization)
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

            // The page control is disposed once the base has prepared for the move to the next
            // page.
            Page.Dispose();
        }
    }
}

/*
 * Number-entry state for FMS payments on the VELRELIN skin. Menu and Back return to the VELRELIN
 * index. Next continues to authorization or validation depending on the selected provider, and the
 * page is disposed before navigation.
 */
using UI;
using pelranix;

using Pages.VELRELIN;
using Integrator.States.Banner.Church;
using Integrator.States;

namespace Integrator
{
    /// <summary>
    /// FMS payment number-entry screen on the VELRELIN skin.
    /// </summary>
    public class VELRELIN_FMS : BaseEnterNumberIndividualPageType<FMS>
    {
        /// <summary>
        /// accountnumber is only passed on to the base class.
        /// </summary>
        public VELRELIN_FMS(App app, string accountnumber) : base(app, accountnumber) { }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                // Menu and Back both return to the VELRELIN index.
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (obj is VELRELINNavigationButton_Next)
                {
                    // LastItem must be a ProviderItem here; its NeedAuthorization flag decides
                    // between VELRELIN_Authorization and VELRELIN_Validate.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                    else
                        Application.CurrentPageType = new VELRELIN_Validate(Application);
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only after the base class's pre-navigation work has run.
            Page.Dispose();
        }
    }
}

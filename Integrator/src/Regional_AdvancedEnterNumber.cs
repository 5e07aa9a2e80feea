/*
 * Number entry page for the regional flow: Handle, Menu and Back all return to the regional index
 * page, while Next moves on according to the last item.
 */
using pelranix;
using UI;


namespace Integrator
{
    public class Regional_AdvancedEnterNumber : BaseEnterNumberPageType<Pages.Regional.AdvancedKeyboard>
    {
        public Regional_AdvancedEnterNumber(App app)
            : base(app)
        { }

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Other kinds of navigation button are ignored, and so is any VELRELIN button other
            // than Menu, Back or Next, since no branch below matches it.
            if (!(obj is UI.VELRELINNavigationButton))
                return;

            if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
            else if (obj is UI.VELRELINNavigationButton_Next)
            {
                // Items that need authorization go through the authorization page first; all
                // others go straight to validation.
                if (Application.LastItem.NeedAuthorization) Application.CurrentPageType = new Regional_Authorization(Application);
                else Application.CurrentPageType = new Regional_Validate(Application);
            }
        }

    }
}

/*
 * Number entry state for a Regional-theme provider, shown on the Rostelecom page. Menu and Back
 * return to the Regional index. Next goes to authorization or straight to validation, depending on
 * the selected provider item, and Handle also returns to the index.
 */
using pelranix;
using UI;
using Pages.Regional;

namespace Integrator
{
    public class Regional_Rostelecom : BaseEnterNumberPageType<Rostelecom>
    {
        public Regional_Rostelecom(App app) : base(app) {}

        public override void Handle()
        {
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                    return;
                }

                if (obj is VELRELINNavigationButton_Next)
                {
                    // Application.LastItem must be a ProviderItem here: any other type makes the
                    // cast throw InvalidCastException, and null makes the property access throw
                    // NullReferenceException.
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

        public override void Dispose()
        {
            Page.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Empty hook for promo button presses, which takes the promo number; derived states can
        /// override it.
        /// </summary>
        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
        }
    }
}

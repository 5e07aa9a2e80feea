/*
 * Promo validation page. Navigation buttons become state-machine events: Next pays, Back collects
 * and Menu closes. Any other button goes back to the promo number-entry page.
 */
#region

using Pages.Promotion;
using pelranix;
using UI;

#endregion

namespace Integrator.States.Banner.Promotion
{
    public class Promo_Validate : Promo_BaseValidate<Validate>
    {
        public Promo_Validate(App app)
            : base(app)
        {
        }

        /// <summary>
        /// Runs the access check for the current service and does not call the base version.
        /// </summary>
        public override void BeforeNavigateOnNextPage()
        {
            AccessValidator.Validate(Application.CurrentServiceId);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is PromoNavigationButton)
            {
                if (obj is PromoNavigationButton_Next)
                {
                    App.SM.SendExternalEvent(this, new ExternalEventArgs((int) SMExternalEventType.ExtPayNext));
                }
                else if (obj is PromoNavigationButton_Back)
                {
                    App.SM.SendExternalEvent(this, new ExternalEventArgs((int)SMExternalEventType.ExtInkass));
                }
                else if (obj is PromoNavigationButton_Menu)
                {
                    App.SM.SendExternalEvent(this, new ExternalEventArgs((int)SMExternalEventType.ExtClose));
                }
            }
            else
            {
                // Any button that is not a promo navigation button returns to number entry with a
                // new Promo_EnterNumber.
                Application.CurrentPageType = new Promo_EnterNumber(Application);
            }
        }
    }

}

/*
 * VELRELIN account-number entry. Menu, Back and the timeout return to the cached index page. Next
 * goes to authorization when the provider requires it, otherwise to validation. The promo button
 * opens a promo page only on a 1280x1024 screen.
 */
using Pages.VELRELIN;
using Integrator.States.Banner.Promotion;
using pelranix;
using UI;
using System.Windows.Controls;

namespace Integrator.States
{
    /// <summary>
    /// Account-number entry for the VELRELIN interface.
    /// </summary>
    public class VELRELIN_EnterNumber : BaseEnterNumberPageType<NumberKeyboard>
    {

        public VELRELIN_EnterNumber(App app) : base(app)
        {
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                else
                if (obj is VELRELINNavigationButton_Next)
                {
                    // Requires Application.LastItem to be a ProviderItem, or the cast throws.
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

        public override void Dispose()
        {
            // The page is disposed before the base, which is the reverse of creation order.
            Page.Dispose();
            base.Dispose();
        }
        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // On any other screen size the promo button does nothing; if creation throws, the
                // error is ignored.
                if (MonitorSizeHelper.Is1280on1024)
                {
                    Application.CurrentPageType = new Promo_Page(Application, promoNumber);
                }
            }
            catch
            {

            }
        }
    }
}

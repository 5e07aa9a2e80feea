/*
 * Regional account-number entry. Menu, Back and the timeout return to the regional index page.
 * Next goes to authorization or validation depending on the provider, and the promo button opens a
 * promo page.
 */
using Pages.Regional;
using Integrator.States.Banner.Promotion;
using UI;


namespace Integrator.States
{
    public class Regional_EnterNumber : BaseEnterNumberPageType<NumberKeyboard>
    {

        public Regional_EnterNumber(App app) : base(app)
        {
            // Subscribed in the constructor rather than in Inicialize, so it is attached once per
            // instance.
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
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
                }
                else
                    if (obj is VELRELINNavigationButton_Next)
                    {
                        // Requires Application.LastItem to be a ProviderItem, or the cast throws.
                        if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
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
        /// Unlike the VELRELIN version, there is no screen-size check. If creating the promo page
        /// throws, the error is ignored and the entry page stays.
        /// </summary>
        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                Application.CurrentPageType = new Promo_Page(Application, promoNumber);
            }
            catch
            {

            }
        }
    }
}

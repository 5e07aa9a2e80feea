/*
 * Regional mobile number keypad. Menu, Back and Handle return to the shared index page. The
 * provider-choice button opens manual operator selection unless RecognizeByBDPN is set, and Next
 * routes by recognition result and provider to authorization, validation or manual choice. Promo
 * buttons open a Promotion page, and Dispose releases the keypad page before the base.
 */
using ClientServer;
using pelranix;
using UI;
using UISlotControl;
using System.Windows.Controls;
using System.Drawing.Printing;
using Integrator.States.Common.Qiwi;
using Integrator.States.VELRELIN.SlotLoto;
using System.ServiceModel;
using devices;
using System.Windows.Threading;

namespace Integrator
{
    public class Regional_MobileEnterNumber : BaseEnterNumberMobilePageType<Pages.Regional.MobileKeyboard>
    {
        public Regional_MobileEnterNumber(App app) : base(app)
        {
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
        }

        public override void Handle()
        { 
            Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }

        /// <summary>
        /// Only VELRELIN-style buttons are handled; any other navigation button is ignored and leaves
        /// the page in place.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
                else if (obj is VELRELINNavigationButton_HandleMobileProviderChoise && !RecognizeByBDPN)
                {
                    Application.CurrentPageType = new Regional_HandleMobileProviderChoise(Application);
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // When recognition failed, the user is sent to choose the operator by hand
                    // instead of continuing.
                    if (RecognizeResult)
                    {
                        ProviderItem item = Application.LastItem as ProviderItem;
                        if (item != null)
                        {
                            // Authorization is needed when the provider requires it, or for
                            // service "1" when ObmenoOnlineCheckNumber is set. That flag is read
                            // from a newly created ClientSettings, not from
                            // Application.clientsettings. For example, service "1" without
                            // NeedAuthorization and with the flag off goes to Regional_Validate.
                            if (item.NeedAuthorization || (item.Service_Id == "1" && (new ClientSettings()).ObmenoOnlineCheckNumber))
                            {
                                Application.CurrentPageType = new Regional_Authorization(Application);
                            }
                            else
                            {

                                Application.CurrentPageType = new Regional_Validate(Application);
                            }
                        }
                        else
                        {
                            // A LastItem that is null or not a ProviderItem skips the
                            // authorization test and goes straight to validation.
                            Application.CurrentPageType = new Regional_Validate(Application);
                        }
                    }
                    else
                    {
                        Application.CurrentPageType = new Regional_HandleMobileProviderChoise(Application);
                    }
                }
            }
        }

        public override void Dispose()
        {
            Page.Dispose();
            base.Dispose();
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // Exceptions while building the promotion page are swallowed, and the keypad stays
                // current.
                Application.CurrentPageType = new States.Banner.Promotion.Promo_Page(Application, promoNumber);
            }
            catch
            {
            }
        }
    }
}

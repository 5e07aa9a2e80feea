/*
 * Mobile-number entry page for the NorteRia flow, routed by the RecognizeResult and
 * RecognizeByBDPN flags inherited from the base page type. Menu, Back and Handle return to a new
 * NorteRia_Main. When recognition succeeded, Next goes to NorteRia_Authorization or
 * NorteRia_Validate depending on the provider in LastItem. When it failed, Next opens
 * NorteRia_HandleMobileProviderChoise so the user picks the operator by hand.
 */
using ClientServer;
using UI;
using Pages.Theme1;

namespace Integrator
{
    /// <summary>
    /// NorteRia mobile number entry, which routes the user by the result of operator recognition.
    /// </summary>
    public class NorteRia_MobileEnterNumber : BaseEnterNumberMobilePageType<MobileKeyboard>
    {
        public NorteRia_MobileEnterNumber(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = new NorteRia_Main(Application);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is NorteRiaNavigationButton)
            {
                if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
                else if (obj is NorteRiaNavigationButton_HandleMobileProviderChoise)
                {
                    // The manual operator choice stays closed while RecognizeByBDPN is true; in
                    // that case the button does nothing.
                    if(!RecognizeByBDPN)
                        Application.CurrentPageType = new NorteRia_HandleMobileProviderChoise(Application);
                }
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    if (RecognizeResult)
                    {
                        // The as cast gives null when LastItem is not a ProviderItem; both
                        // authorization checks are then skipped and the flow goes straight to
                        // NorteRia_Validate.
                        pelranix.ProviderItem item = Application.LastItem as pelranix.ProviderItem;

                        if (item != null)
                        {
                            if (item.NeedAuthorization)
                            {
                                Application.CurrentPageType = new NorteRia_Authorization(Application);
                                // The early returns keep the final NorteRia_Validate assignment
                                // from replacing the authorization page.
                                return;
                            }
                            else
                            {
                                // Service "1" also goes through authorization when the OBMENO online
                                // number check is enabled in fresh client settings.
                                if (item.Service_Id == "1" && new pelranix.ClientSettings().ObmenoOnlineCheckNumber)
                                {
                                    Application.CurrentPageType = new NorteRia_Authorization(Application);
                                    return;
                                }

                            }
                        }

                        Application.CurrentPageType = new NorteRia_Validate(Application);
                    }
                    else
                    {
                        // Recognition failed, so the operator must be chosen manually.
                        Application.CurrentPageType = new NorteRia_HandleMobileProviderChoise(Application);
                    }
                }
            }
        }
    }
}

/*
 * Advanced keyboard entry for NorteRia. Back and Menu return to the main page, and Next chooses
 * authorization or validation from the selected provider.
 */
using pelranix;
using UI;
using Pages.Theme1;

namespace Integrator
{
    /// <summary>
    /// Extended keyboard entry screen for NorteRia.
    /// </summary>
    public class NorteRia_AdvancedEnterNumber : BaseEnterNumberPageType<AdvancedKeyboard>
    {
        public NorteRia_AdvancedEnterNumber(App app)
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
                    Application.CurrentPageType = new NorteRia_Main(Application);
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    // Assumes LastItem is a ProviderItem; any other item makes the cast throw.
                    if (((ProviderItem)Application.LastItem).NeedAuthorization)
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                    else
                        Application.CurrentPageType = new NorteRia_Validate(Application);
                }
            }
        }
    }
}

/*
 * Number-entry page for the NorteRia flow on a numeric keyboard: Handle and the Menu and Back
 * buttons return to a new NorteRia_Main, while Next moves on to authorization or validation
 * depending on the selected provider.
 */
using ClientServer;
using Integrator;
using UI;
using Pages.Theme1;

namespace Integrator
{
   /// <summary>
   /// NorteRia number entry with the number keyboard.
   /// </summary>
   public class NorteRia_EnterNumber : BaseEnterNumberPageType<NumberKeyboard>
    {
       public NorteRia_EnterNumber(App app) : base(app)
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
                else if (obj is NorteRiaNavigationButton_Next)
                {
                    // LastItem must hold a pelranix.ProviderItem here; a provider that needs
                    // authorization goes to NorteRia_Authorization first, any other goes straight
                    // to NorteRia_Validate.
                    if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new NorteRia_Authorization(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new NorteRia_Validate(Application);
                    }
                }
            }
        }
    }
}

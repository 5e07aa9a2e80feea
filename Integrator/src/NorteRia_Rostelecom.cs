/*
 * A number-entry page that routes its navigation buttons: Menu and Back go to NorteRia_Main, and
 * Next goes on to authorization or validation for the current provider.
 */
using UI;

namespace Integrator
{
  public class NorteRia_Rostelecom : BaseEnterNumberPageType<Pages.Theme1.Rostelecom>
  {
    public NorteRia_Rostelecom(App app) : base(app) 
    {
    }

    public override void Handle()
    {
      this.Application.CurrentPageType = new NorteRia_Main(Application);
    }

    protected override void nPage_onNavigationButtonClick(NavigationButton obj)
    {
      // A null button, or one not derived from NorteRiaNavigationButton, fails this test and is
      // ignored.
      if (obj is NorteRiaNavigationButton) {
        if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back) {
          this.Application.CurrentPageType = new NorteRia_Main(Application);
        }
        else if (obj is NorteRiaNavigationButton_Next) {
          // Application.LastItem is cast to pelranix.ProviderItem, so it must hold a provider
          // here; its NeedAuthorization flag picks NorteRia_Authorization over NorteRia_Validate.
          if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization) {
            this.Application.CurrentPageType = new NorteRia_Authorization(Application);
          }
          else {
            this.Application.CurrentPageType = new NorteRia_Validate(Application);
          }
        }
      }
    }
  }
}

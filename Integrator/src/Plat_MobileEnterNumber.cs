/*
 * Mobile number entry step of the Plat flow. Handle, Menu and Back return to the Plat main page.
 * Next moves on using the base class's RecognizeResult. On recognition it goes to authorization or
 * sum entry. Otherwise it goes to the manual operator choice. A fatal terminal status always
 * diverts to the main page first.
 */
using Pages.Plat;
using UI;
using pelranix;


namespace Integrator
{
   public class Plat_MobileEnterNumber : BaseEnterNumberMobilePageType<MobileKeyboard>
   {
      public Plat_MobileEnterNumber(App app)
         : base(app)
      {
      }

      public override void Handle()
      {
          Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
      }

      protected override void nPage_onNavigationButtonClick(NavigationButton obj)
      {
          if (obj is PlatNavigationButton)
          {
            if (obj is PlatNavigationButton_Menu || obj is PlatNavigationButton_Back)
            {
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
            }
            else if (obj is PlatNavigationButton_HandleMobileProviderChoise)
            {
                // When RecognizeByBDPN is set, this button does nothing and the page stays.
                if (!this.RecognizeByBDPN)
                {
                    Application.CurrentPageType = new Plat_HandleMobileProviderChoise(Application);
                }
            }
            else if (obj is PlatNavigationButton_Next)
            {
                if (RecognizeResult)
                {
                    // The terminal status is checked only after the number is recognised, so a
                    // fatal state stops the payment before authorization or sum entry.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }
                    ProviderItem prov = Application.LastItem as ProviderItem;
                    // If LastItem is not a ProviderItem, the authorization check is skipped and
                    // the flow goes straight to sum entry.
                    if (prov != null)
                    {
                        // Short-circuit evaluation means a ClientSettings instance is created only
                        // when Service_Id is "1".
                        if (prov.NeedAuthorization || (prov.Service_Id == "1" && new ClientSettings().ObmenoOnlineCheckNumber))
                        {
                            Application.CurrentPageType = new Plat_Authorization(Application);
                            return;
                        }
                    }
                   	
                    Application.CurrentPageType = new Plat_EnterSumm(Application);
                }
                else
                {
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                        return;
                    }
                    // An unrecognised number is handled by letting the customer pick the operator
                    // by hand.
                    Application.CurrentPageType = new Plat_HandleMobileProviderChoise(Application);
                }
            }
        }

      }

      public override void Dispose()
      {
         // The page is disposed before the base state.
         Page.Dispose();
         base.Dispose();
      }
   }
}

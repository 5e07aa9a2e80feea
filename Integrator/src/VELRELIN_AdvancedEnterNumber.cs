/*
 * Menu, Back and Handle all return to the VELRELIN index through VELRELIN_IndexFactory. Next goes
 * to VELRELIN_Authorization or VELRELIN_Validate.
 */
using pelranix;
using UI;
using Integrator.States;
using Pages.VELRELIN;

namespace Integrator
{
   /// <summary>
   /// Advanced keyboard number entry of the VELRELIN flow; it routes by the provider's authorization
   /// flag.
   /// </summary>
   public class VELRELIN_AdvancedEnterNumber : BaseEnterNumberPageType<AdvancedKeyboard>
   {
      public VELRELIN_AdvancedEnterNumber(App app)
         : base(app)
      {

      }

      public override void Handle()
      {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }

      protected override void nPage_onNavigationButtonClick(NavigationButton obj)
      {
          if (obj is VELRELINNavigationButton)
          {
            // Back has no separate previous page here; it leads to the index like Menu.
            if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }
            else if (obj is VELRELINNavigationButton_Next)
            {
                // Next expects Application.LastItem to be a ProviderItem.
                ProviderItem prov = Application.LastItem as ProviderItem;
                if (prov.NeedAuthorization)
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
   }


}

/*
 * Supplies the target states that BasePagesPageType navigates to. Pages refreshes the same list.
 * EnterNumber picks the entry page for LastItem through VELRELIN_EnterNumberFactory. Pages2 and
 * Validate give null. Menu goes to the VELRELIN main page, while Handle goes to the VELRELIN
 * index.
 */
using Pages.VELRELIN;
using UI;
using pelranix;
using Integrator.States;


namespace Integrator
{
   /// <summary>
   /// Main provider list of the VELRELIN flow; the getters build a new state object each time.
   /// </summary>
   public class VELRELIN_Pages : BasePagesPageType<Pages.VELRELIN.Pages>
   {
      public VELRELIN_Pages(App app)
         : base(app)
      {

      }


      public override void Handle()
      {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }


      protected override IBasePageType Pages
      {
         get { return new VELRELIN_Pages(Application); }
      }

      protected override IBasePageType EnterNumber
      {
          // LastItem is read each time, so it must already hold the selected item when the base
          // asks.
          get { return VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application); }
      }

      protected override IBasePageType NotEnable(string label)
      {
         return new VELRELIN_InformationPage(Application, label);
      }

      protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
      {
          if (obj is VELRELINNavigationButton)
         {
            // Menu targets the main page, not the index used by Handle.
            if (obj is VELRELINNavigationButton_Menu)
            {
                Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
            }
         }

      }

      protected override IBasePageType MobileEnterNumber
      {
         get { return new VELRELIN_MobileEnterNumber(Application); }
      }

      protected override IBasePageType Pages2
      {
         // No second list style is offered from this list.
         get { return null; }
      }

      protected override IBasePageType Validate
      {
         get { return null; }
      }
   }
}

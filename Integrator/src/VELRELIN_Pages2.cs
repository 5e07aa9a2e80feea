/*
 * Supplies BasePages2PageType's targets for the second list style. Pages and Pages2 both reopen
 * VELRELIN_Pages2. EnterNumber and MobileEnterNumber both give mobile entry instead of using the
 * entry-number factory. Validate gives VELRELIN_Validate. Menu leads to the VELRELIN main page,
 * and Handle to the index.
 */
using Pages.VELRELIN;
using UI;
using pelranix;
using Integrator.States;


namespace Integrator
{
   /// <summary>
   /// Second style of the VELRELIN provider list; each getter returns a new state object on every read.
   /// </summary>
   public class VELRELIN_Pages2 : BasePages2PageType<Pages.VELRELIN.Pages>
   {
      public VELRELIN_Pages2(App app)
         : base(app)
      {

      }

      protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
      {
          if (obj is VELRELINNavigationButton)
          {
            // Only Menu is handled; other navigation buttons do nothing here.
            if (obj is VELRELINNavigationButton_Menu)
            {
                Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
            }
         }
      }

      protected override IBasePageType Pages
      {
         get { return new VELRELIN_Pages2(Application); }
      }

      protected override IBasePageType Pages2
      {
         get { return new VELRELIN_Pages2(Application); }
      }

      protected override IBasePageType EnterNumber
      {
         // Same target as MobileEnterNumber, whatever the selected provider's keyboard.
         get { return new VELRELIN_MobileEnterNumber(Application); }
      }

      protected override IBasePageType MobileEnterNumber
      {
         get { return new VELRELIN_MobileEnterNumber(Application); }
      }

      protected override IBasePageType NotEnable(string label)
      {
         return new VELRELIN_InformationPage(Application, label);
      }

      public override void Handle()
      {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }

      protected override IBasePageType Validate
      {
         // Unlike VELRELIN_Pages, this list can go straight to validation.
         get { return new VELRELIN_Validate(Application); }
      }
   }
}

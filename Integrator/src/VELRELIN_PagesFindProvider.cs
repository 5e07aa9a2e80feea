/*
 * Supplies BaseFindProviderPageType's targets for the search page. Pages leaves the search for the
 * main VELRELIN_Pages list. EnterNumber picks the entry page for LastItem through
 * VELRELIN_EnterNumberFactory. MobileEnterNumber is fixed to VELRELIN_MobileEnterNumber. Menu
 * leads to the VELRELIN main page, and Handle to the index.
 */
using Pages.VELRELIN;
using UI;
using pelranix;
using Integrator.States;


namespace Integrator
{
   /// <summary>
   /// Provider search list of the VELRELIN flow; null from Pages2 or Validate means that target does
   /// not exist here.
   /// </summary>
   public class VELRELIN_PagesFindProvider : BaseFindProviderPageType<PagesFindProvider>
   {
      public VELRELIN_PagesFindProvider(App app)
         : base(app)
      {

      }

      protected override void nPage_onNavigationButtonClick(NavigationButton obj)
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

      public override void Handle()
      {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }


      protected override IBasePageType Pages
      {
         // Returns the plain provider list rather than a new search state.
         get { return new VELRELIN_Pages(Application); }
      }

      protected override IBasePageType Pages2
      {
         get { return null; }
      }

      protected override IBasePageType EnterNumber
      {
          // LastItem must hold the provider picked in the search before this is read.
          get { return VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application); }
      }

      protected override IBasePageType MobileEnterNumber
      {
         get { return new VELRELIN_MobileEnterNumber(Application); }
      }


      protected override IBasePageType Validate
      {
         get { return null; }
      }

      protected override IBasePageType NotEnable(string label)
      {
         return new VELRELIN_InformationPage(Application, label);
      }
   }
}

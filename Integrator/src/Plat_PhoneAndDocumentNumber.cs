/*
 * Phone-and-document entry step for Plat providers. Back and Menu return to the main page. Next
 * picks the following step from the selected provider and the terminal state. The page is disposed
 * before the next page opens.
 */
using System;
using System.Windows;
using ClientServer;
using Pages.Plat;
using UI;
using pelranix;

namespace Integrator
{
  public class Plat_PhoneAndDocumentNumber : BaseEnterNumberIndividualPageType<PhoneAndDocument>
  {
    public Plat_PhoneAndDocumentNumber(App app, String accountnumber)
      : base(app, accountnumber)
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
        else if (obj is PlatNavigationButton_Next)
        {
          // Order matters: a provider that needs authorization goes there even when the terminal
          // is in a fatal state, and otherwise a fatal state returns to main instead of sum entry.
          // LastItem must be a ProviderItem or the cast throws.
          if (((ProviderItem)Application.LastItem).NeedAuthorization)
            Application.CurrentPageType = new Plat_Authorization(Application);
          else if (TerminalStatus.IsFatal())
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
          else
            Application.CurrentPageType = new Plat_EnterSumm(Application);
        }
      }
    }

    public override void BeforeNavigateOnNextPage()
    {
      base.BeforeNavigateOnNextPage();
      Page.Dispose();
    }
  }
}

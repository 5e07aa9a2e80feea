/*
 * Provider-list page for the Plat theme that tells the shared base page which Plat pages to open
 * next: itself for nested lists, a keyboard page chosen per provider by Plat_EnterNumberFactory,
 * mobile entry and an information page for disabled items. A timeout and the Menu button both go
 * back to the main page.
 */
using ClientServer;
using UI;
using Integrator.States;
namespace Integrator
{
  public class Plat_Pages : BasePagesPageType<Pages.Plat.Pages>
  {
    public Plat_Pages(App app)
      : base(app)
    {

    }
    public override void Handle()
    {
      Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
    }
    protected override IBasePageType Pages
    {
      get { return new Plat_Pages(Application); }
    }
    protected override IBasePageType EnterNumber
    {
      // The keyboard page is chosen from Application.LastItem, so it depends on which provider was
      // picked last.
      get { return Plat_EnterNumberFactory.getPage(Application.LastItem, Application); }
    }
    protected override IBasePageType NotEnable(string label)
    {
      return new Plat_InformationPage(Application, label);
    }
    protected override void nPage_onNavigationButtonClick(NavigationButton obj)
    {
      if (obj is PlatNavigationButton)
      {
        if (obj is PlatNavigationButton_Menu)
          Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
      }
    }
    protected override IBasePageType MobileEnterNumber
    {
      get { return new Plat_MobileEnterNumber(Application); }
    }
    protected override IBasePageType Pages2
    {
      get { return null; }
    }
    protected override IBasePageType Validate
    {
      get { return null; }
    }
  }
}

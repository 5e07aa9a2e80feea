/*
 * Dating banner page where the user enters their own name. Next goes to the user's data, buy back
 * to the partner data page and rate to the instructions; other buttons are ignored. Like the other
 * Dating pages, it stores the page it was opened from in DatingGlobalValues so a timeout can
 * return to that theme's index page.
 */
using Pages.Banner.Dating.Helpers;
using Pages.Banner.Dating;
using UI;
using pelranix;
namespace Integrator.States.Dating
{
  public class Dating_MyName : BasePageType<MyNamePage>, IAutoRefresh
  {
    public Dating_MyName(App app)
      : base(app)
    {
      Page = new MyNamePage();
      Page.onControlButtonClick += Page_onControlButtonClick;
    }

    void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
    {
      switch (obj)
      {
        case Pages.Banner.Dating.Helpers.ControlButton.next:
          Application.CurrentPageType = new Dating_MyData(Application);
          break;
        case Pages.Banner.Dating.Helpers.ControlButton.buy:
          Application.CurrentPageType = new Dating_EnemyData(Application);
          break;
        case Pages.Banner.Dating.Helpers.ControlButton.rate:
          Application.CurrentPageType = new Dating_Instruction(Application);
          break;
        default:
          break;
      }
    }
    public override void Inicialize()
    {
      // Keeps the earliest stored page: arriving here from another Dating page, which already set
      // it, does not replace it with that Dating page.
      if (DatingGlobalValues.PaymentSystemIndexPage == null)
      DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
    }

    public int TimeOnPage
    {
      get { return 90; }
    }

    /// <summary>
    /// On timeout, returns to the stored index page's theme. If the stored page is neither VELRELIN nor
    /// Regional, or is null, the current page stays.
    /// </summary>
    public void Handle()
    {
      if (DatingGlobalValues.PaymentSystemIndexPage != null)
      {
        if (DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
        {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
        if (DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
        {
          Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
      }
    }

    public bool MayBeRefresh
    {
      get { return true; }
    }
  }
}

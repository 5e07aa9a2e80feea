/*
 * Dating banner page for the partner's data. Next leads to the user's own name, buy to the phone
 * step and rate to the instructions. A timeout returns to the index page of the theme the flow was
 * entered from.
 */
using Pages.Banner;
using Pages.Banner.Dating;
using Pages.Banner.Dating.Helpers;
using pelranix;
namespace Integrator.States.Dating
{
  public class Dating_EnemyData : BasePageType<EnemyDataPage>, IAutoRefresh
  {
    public Dating_EnemyData(App app)
      : base(app)
    {
      Page = new EnemyDataPage();
      Page.onControlButtonClick += Page_onControlButtonClick;
    }

    void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
    {
      switch (obj)
      {
        case ControlButton.next:
          Application.CurrentPageType = new Dating_MyName(Application);
          break;
        case ControlButton.buy:
          Application.CurrentPageType = new Dating_Phone(Application);
          break;
        case ControlButton.rate:
          Application.CurrentPageType = new Dating_Instruction(Application);
          break;
        default:
          break;
      }
    }
    public override void Inicialize()
    {
      // The previous page is stored only while nothing is stored yet, so moving between Dating
      // pages keeps pointing at the original index page.
      if (DatingGlobalValues.PaymentSystemIndexPage == null)
        DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
    }

    public int TimeOnPage
    {
      get { return 90; }
    }

    /// <summary>
    /// Only VELRELIN and Regional index pages are recognized.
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

/*
 * Branches the dating flow on the page's buttons: Yes leads to Dating_EnemyData, No to
 * Dating_PrePayment and Back to Dating_Instruction. Inicialize stores the previous page type in
 * DatingGlobalValues once, and Handle uses it to return to the matching index page.
 */
namespace Integrator.States.Dating
{
    public class Dating_Phone : BasePageType<Pages.Banner.Dating.PhonePage>, IAutoRefresh
  {
    public Dating_Phone(App app)
      : base(app)
    {
      Page = new Pages.Banner.Dating.PhonePage();
      Page.onControlButtonClick += this.Page_onControlButtonClick;
    }

    private void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
    {
      switch (obj) {
        case Pages.Banner.Dating.Helpers.ControlButton.Yes:
          Application.CurrentPageType = new States.Dating.Dating_EnemyData(Application);
          break;
        case Pages.Banner.Dating.Helpers.ControlButton.No:
          this.Application.CurrentPageType = new States.Dating.Dating_PrePayment(Application);
          break;
        case Pages.Banner.Dating.Helpers.ControlButton.Back:
          Application.CurrentPageType = new Integrator.States.Dating.Dating_Instruction(Application);
          break;
        default:
          break;
      }
    }

    public override void Inicialize()
    {
      // Only the first page to run this stores its PreviewPageType, so coming back here from later
      // pages of the flow does not overwrite the entry point.
      if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage == null) {
        Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
      }
    }

    #region IAutoRefresh Members

    public int TimeOnPage
    {
      get { return 90; }
    }

    public void Handle()
    {
      // Handle does nothing when no entry page was stored or when it is neither VELRELIN_Index nor
      // Regional_Index.
      if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage != null) {
        if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index) {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is Regional_Index) {
          Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
        }
      }
    }

    public bool MayBeRefresh
    {
      get { return true; }
    }

    #endregion
  }

}

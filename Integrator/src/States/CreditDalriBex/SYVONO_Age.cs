using System;
using Pages.Banner;
using Pages.Banner.DalriBex;
using Pages.Banner.DalriBex.Helpers;
using pelranix;
namespace Integrator.States.CreditDalriBex
{
  /// <summary>
  /// DalriBex credit banner page for the applicant's age. Back goes to the name page and next to
  /// the phone page.
  /// </summary>
  public class SYVONO_Age : BasePageType<AgePage>, IAutoRefresh
  {
    public SYVONO_Age(App app) : base(app)
    {
      Page = new AgePage();
      Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
    }
    void Page_onControlButtonClick(ControlButton obj)
    {
      if (obj == ControlButton.Back)
      {
        Application.CurrentPageType = new SYVONO_Name(Application);
      }
      if (obj == ControlButton.Next)
      {
        Application.CurrentPageType = new SYVONO_Phone(Application);
      }
    }

    public override void Inicialize()
    {
      // Keeps the first page the bank flow was entered from, which Handle later returns to.
      if (GlobalValues.PaymentSystemIndexPage == null)
        GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
    }

    public int TimeOnPage
    {
      get { return 90; }
    }

    /// <summary>
    /// On timeout, returns to the stored theme's index page. It does nothing if no page is stored
    /// or its theme is not VELRELIN or Regional.
    /// </summary>
    public void Handle()
    {
      if (GlobalValues.PaymentSystemIndexPage != null)
      {
        if (GlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
        {
          Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }
        if (GlobalValues.PaymentSystemIndexPage is Regional_Index)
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

/*
 * Payment-accepted screen for the NorteRia theme that deactivates the bill validator once its
 * content has finished downloading, then waits for a timeout or a button press.
 */
using Pages.Theme1;
using UI;
using pelranix;
namespace Integrator
{
  /// <summary>
  /// Payment-accepted page for NorteRia. Timeout and Menu both return to the main page.
  /// </summary>
  public class NorteRia_PaymentAccept : BasePaymentAcceptPageType<Ok>
  {
    public NorteRia_PaymentAccept(App app)
      : base(app)
    {

    }
    public override void Handle()
    {
      Application.CurrentPageType = new NorteRia_Main(Application);
    }
    public override void DownloadComplete()
    {
      base.DownloadComplete();
      Application.DesactivateValidator();
    }
    protected override void nPage_onNavigationButtonClick(NavigationButton obj)
    {
      // Menu is the only NorteRia button that navigates from here; every other button press is
      // ignored.
      if (obj is NorteRiaNavigationButton)
      {
        if (obj is NorteRiaNavigationButton_Menu)
          Application.CurrentPageType = new NorteRia_Main(Application);
      }
    }
  }
}

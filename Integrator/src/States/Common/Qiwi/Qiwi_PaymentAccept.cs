/*
 * A payment-accept page whose Exit button and Handle both return to the index page of the current
 * theme, VELRELIN or Regional; with any other theme Handle changes nothing.
 */
namespace Integrator.States.Common.Qiwi
{
  public class Qiwi_PaymentAccept : BasePaymentAcceptPageType<Pages.CommonPages.Qiwi.PaymentAccept>
  {
    public Qiwi_PaymentAccept(App app)
      : base(app)
    {
      Page.onExitButtonClick += this.Page_onExitButtonClick;
    }

    private void Page_onExitButtonClick()
    {
      this.Handle();
    }

    public override void Handle()
    {
      if (Application.UIDataLayerManager.CurrentTheme == pelranix.Theme.VELRELIN) {
        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
      }

      if (Application.UIDataLayerManager.CurrentTheme == pelranix.Theme.Regional) {
        Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
      }
    }

    /// <summary>
    /// Refresh is allowed only while Application.CurrentPaymentSum is zero.
    /// </summary>
    public override bool MayBeRefresh
    {
      get { return Application.CurrentPaymentSum == 0; }
    }
  }
}

using UI;

namespace Integrator
{
  /// <summary>
  /// Использует стандарный банковский вид ввода. Предполагается, что номер счета будет известен сразу, поэтому данные
  /// о счете заполняются в конструкторе. Для сообщения номера счета используется свойство из базового класса LastItem.
  /// </summary>
  public class NorteRia_BankEnterNumber3 : BaseEnterNumberIndividualPageType<Pages.Theme1.BankKeyboard3>
  {
    /// <summary>
    /// The account number is passed at construction, and the base fills in the account data at
    /// once.
    /// </summary>
    public NorteRia_BankEnterNumber3(App app, string accountnumber)
      : base(app, accountnumber)
    {
    }

    public override void Handle()
    {
      Application.CurrentPageType = new NorteRia_Main(Application);
    }
    protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
    {
      // A null button is ignored.
      if (obj == null )
        return;
      if (obj is NorteRiaNavigationButton_Menu || obj is NorteRiaNavigationButton_Back) {
        Application.CurrentPageType = new NorteRia_Main(Application);
      }
      else if (obj is NorteRiaNavigationButton_Next) {
        // LastItem must be a ProviderItem, or the cast throws. Its NeedAuthorization flag chooses
        // between the authorization step and validation.
        if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization) {
          this.Application.CurrentPageType = new NorteRia_Authorization(Application);
        }
        else {
          this.Application.CurrentPageType = new NorteRia_Validate(Application);
        }
      }
    }

    /// <summary>
    /// Disposes the page after base processing, before the next page takes over.
    /// </summary>
    public override void BeforeNavigateOnNextPage()
    {
      base.BeforeNavigateOnNextPage();
      Page.Dispose();
    }
  }
}

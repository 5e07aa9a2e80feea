/*
 * Picks the PinPad keyboard page for a provider: only mobile-number and plain-number keyboards are
 * supported, other types get an information page, and non-provider items get null.
 */
using pelranix;
namespace Integrator.States.PinPadTheme.Factories
{
  public static class PinPad_EnterNumberFactory
  {
    public static IBasePageType getPage(MenuItem item, App app)
    {
      var v = item as ProviderItem;
      if (v == null)
        return null;
      if (v.Keyboard == KeyBoardType.MobileNumberKeyBoard)
      {
        return new PinPad_MobileKeyboard(app);
      }
      if (v.Keyboard == KeyBoardType.NumberKeyboard)
      {
        return new PinPad_NumberKeyboard(app);
      }
      return new PinPad_Info(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
    }
  }
}

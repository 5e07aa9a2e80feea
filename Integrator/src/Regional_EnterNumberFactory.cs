/*
 * Chooses the number-entry page for a provider in the Regional theme. The provider's keyboard type
 * selects a ready-made page. For the online-web keyboard type, a chain of checks on visualization
 * id, service id and label picks a special or individual page, and reflection builds the generic
 * individual page from the dpage table. Unsupported cases get an information page rather than
 * null.
 */
using System;
using ClientServer;
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
  public static class Regional_EnterNumberFactory
  {
    public static IBasePageType getPage(MenuItem item, App app)
    {
      var v = item as ProviderItem;
      // A menu item that is not a ProviderItem gets null, so callers must handle that.
      if (v == null)
        return null;

      if (v.Keyboard == KeyBoardType.MobileNumberKeyBoard)
      {
        return new Regional_MobileEnterNumber(app);
      }
      if (v.Keyboard == KeyBoardType.NumberKeyboard)
      {
        return new Regional_EnterNumber(app);
      }
      if (v.Keyboard == KeyBoardType.FullKeyboard)
      {
        return new Regional_AdvancedEnterNumber(app);
      }
      if (v.Keyboard == KeyBoardType.BankEnterNumber)
      {
        // The bank, travel, phone-and-document and free-requisite pages all start with an empty
        // account number.
        return new Regional_BankEnterNumber(app, "");
      }
      if (v.Keyboard == KeyBoardType.BankEnterNumber2)
      {
        return new Regional_BankEnterNumber2(app, "");
      }
      if (v.Keyboard == KeyBoardType.BankEnterNumber3)
      {
        return new Regional_BankEnterNumber3(app, "");
      }
      if (v.Keyboard == KeyBoardType.ConnectToServerPage)
      {
        return new global::Integrator.States.Regional.SlotLoto.Regional_ConnectToServerPage(app);
      }
      if (v.Keyboard == KeyBoardType.TravelMoneyKeyboard)
      {
        return new Regional_TravelEnterNumber(app, "");
      }
      if (v.Keyboard == KeyBoardType.PhoneAndDocument)
      {
        return new Regional_PhoneAndDocumentNumber(app, "");
      }
      if (v.Keyboard == KeyBoardType.FreeRequistNumberKeyboard)
      {
        return new Regional_FreeRequisitNumber(app, "");
      }

      if (v.Keyboard == KeyBoardType.RedirectToOnlineWebKeyBoard)
      {
        // Checks run in order and the first match wins, so an id that is both multiform and in
        // dpage opens the MultiForm page.
        if (MonitorSizeHelper.Is1280on1024 && v.VisualizationID == 559999)
        {
          return new Integrator.States.Banner.Church.Church_ServiceSelect(app);
        }
        if (MultiFormFactory.IsMultiform(v.VisualizationID))
        {
          return new Regional_IndividualEnterNumber<Pages.Regional.MultiForm>(app);
        }
        if (dpage.ContainsKey(v.VisualizationID))
        {
          // Builds Regional_IndividualEnterNumber<T> at run time: VisualizationID 4184 resolves to
          // Pages.Regional.TravelOperation2, giving
          // Regional_IndividualEnterNumber<TravelOperation2>. An unresolvable name makes
          // Type.GetType return null and MakeGenericType throw, and the page needs a public
          // constructor taking App.
          var type = Type.GetType(dpage[v.VisualizationID]);
          var generica = typeof (Regional_IndividualEnterNumber<>);
          var specifgen = generica.MakeGenericType(type);
          return (IBasePageType) Activator.CreateInstance(specifgen, app);
        }
        if (v.Service_Id == "500")
          return new global::Integrator.States.Common.Qiwi.Qiwi_EnterNumber(app);

        if (v.Service_Id == "5999")
          return new global::Integrator.States.Common.LorraRel.LorraRel_Promo(app);

        if (v.Label == "18+.com")
          return new Regional_InformationPage(app, "Данный раздел работает только ночью!");

        // Any other web provider gets an information page saying it is not supported on this
        // theme.
        return new Regional_InformationPage(app, "Извините! Данный провайдер на этой теме не поддерживается!");
      }
      // Keyboard types not handled above fall through to the category-not-supported message.
      return new Regional_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
    }
    /// <summary>
    /// Maps VisualizationID to an assembly-qualified page class name; several ids can share one
    /// class, as 4184, 4176 and 4234 do.
    /// </summary>
    static System.Collections.Generic.Dictionary<long, string> dpage = new System.Collections.Generic.Dictionary<long, string>
      {
        {4215, "Pages.Regional.TravelOperationPegas, Pages" },
        {4184, "Pages.Regional.TravelOperation2, Pages" },
        {4176, "Pages.Regional.TravelOperation2, Pages" },
        {4234, "Pages.Regional.TravelOperation2, Pages" },
        {4484, "Pages.Regional.PegasTouristik, Pages" },
        {4447, "Pages.Regional.BiblioTravel, Pages" },
        {4605, "Pages.Regional.CoralTravel, Pages" },
        {10106, "Pages.Regional.Anekdot, Pages" },
        {4639, "Pages.Regional.MouzenidisTour, Pages" },
        {4600, "Pages.Regional.TuiTour, Pages" },
        {10105, "Pages.Regional.Horoscope, Pages" },
        {5033, "Pages.Regional.CreditCard, Pages" },
        {5533, "Pages.Regional.CreditCard, Pages" },
        {4728, "Pages.Regional.FMS, Pages" },
        {4702, "Pages.Regional.GIBDD, Pages" },
        {9265, "Pages.Regional.Rostelecom, Pages" },
        {9266, "Pages.Regional.Rostelecom, Pages" },
        {4800, "Pages.Regional.StolotoKeyboard, Pages" },
        {4842, "Pages.Regional.GIBDDKBK, Pages" },
        {2865, "Pages.Regional.QiwiCard, Pages" },
      };
  }
}

/*
 * Chooses the number-entry page state for a menu item from its provider's keyboard type. A
 * non-provider item gives null. Each handled keyboard type maps to one Plat page state.
 * IndividualNumeric goes further: multiform visualizations first, then the dpage table (built by
 * reflection), then a service id check, then an information page. Any keyboard type not checked
 * here gets a different information page.
 */
using System.Collections.Generic;

using Pages.Plat;
using pelranix;
using Integrator.States.Common.LorraRel;
using Integrator.States;


namespace Integrator
{
   public static class Plat_EnterNumberFactory
   {
      static Dictionary<long, string> dpage = new Dictionary<long, string>
      {
                {6179L, "Pages.Plat.CreditCard, Pages"},//кредитные карты 1
                {5033L, "Pages.Plat.CreditCard, Pages"},//кредитные карты 2
                {5533L, "Pages.Plat.CreditCard, Pages"},//кредитные карты 3
                {9265L, "Pages.Plat.Rostelecom, Pages"},//Ростелеком-терминал
                {9266L, "Pages.Plat.Rostelecom, Pages"},//Ростелеком-интернет
      };

      public static IBasePageType getPage(MenuItem item, App app)
      {
         ProviderItem prov = item as ProviderItem;
         if (prov == null)
         {
            return null;
         }

         if (prov.Keyboard == KeyBoardType.MobileKeyBoard)
         {
            return new Plat_MobileEnterNumber(app);
         }

         if (prov.Keyboard == KeyBoardType.BankKeyBoard)
         {
            return new Plat_EnterNumber(app);
         }

         if (prov.Keyboard == KeyBoardType.AdvancedKeyBoard)
         {
            return new Plat_AdvancedEnterNumber(app);
         }

         if (prov.Keyboard == KeyBoardType.BankKeyBoard2)
         {
            return new Plat_BankEnterNumber(app, "");
         }

         if (prov.Keyboard == KeyBoardType.BankKeyBoard3)
         {
            return new Plat_BankEnterNumber2(app, "");
         }

         if (prov.Keyboard == KeyBoardType.BankKeyBoard4)
         {
            return new Plat_BankEnterNumber3(app, "");
         }

         if (prov.Keyboard == KeyBoardType.BankKeyBoardWithCheckBox)
         {
             return new Plat_PhoneAndDocumentNumber(app, "");
         }
         
         if (prov.Keyboard == KeyBoardType.IndividualMsg)//для свободных реквизитов
         {
            return new Plat_FreeRequisitNumber(app, "");
         }

         if (prov.Keyboard == KeyBoardType.IndividualNumeric)
         {
            // Checked before dpage, so an ID that is both a multiform and a dpage key gets the
            // MultiForm page.
            if (MultiFormFactory.IsMultiform(prov.VisualizationID))
            {
                return new Plat_IndividualEnterNumber<Pages.Plat.MultiForm>(app);                
            }

            if (dpage.ContainsKey(prov.VisualizationID))
            {
               // The stored name must resolve to a loadable type, since MakeGenericType cannot
               // close the generic over a null type.
               System.Type t1 = System.Type.GetType(dpage[prov.VisualizationID]);
               System.Type t = typeof(Plat_IndividualEnterNumber<>);
               System.Type v = t.MakeGenericType(t1);
               // Activator picks the constructor that takes App. Example: VisualizationID 6179
               // resolves Pages.Plat.CreditCard and yields
               // Plat_IndividualEnterNumber<Pages.Plat.CreditCard>.
               return (IBasePageType)System.Activator.CreateInstance(v, app);
            }

            // Кит-Кредит
            if (prov.Service_Id == "5999")
            {
                return new LorraRel_Promo(app);
            }

            // Reached only for IndividualNumeric providers that none of the checks above resolved.
            return new Plat_InformationPage(app, "Извините! Данный провайдер на этой теме не поддерживается!");
         }
         return new Plat_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
      }
   }
}

/*
 * Chooses the NorteRia number-entry page from the provider's keyboard type. Most keyboard types
 * map straight to one page class. KbNumberAndFIO looks further: first at multiform visualizations,
 * then at a table of visualization IDs whose page type names are resolved by reflection, then at
 * one service ID, and otherwise at an unsupported-provider page. Items that are not providers
 * yield null, and unmatched keyboard types yield a generic unsupported-category page.
 */
using System;
using System.Collections.Generic;
using pelranix;
using Integrator.States.Common.LorraRel;

namespace Integrator
{
    public static class NorteRia_EnterNumberFactory
    {
        public static IBasePageType getPage(MenuItem item, App app)
        {
            ProviderItem provider = item as ProviderItem;
            // Groups and other non-provider menu items return null, so callers must handle a null
            // page.
            if (provider == null)
                return null;

            if (provider.Keyboard == KeyBoardType.Mobile)
                return new NorteRia_MobileEnterNumber(app);

            if (provider.Keyboard == KeyBoardType.EnterNumber)
                return new NorteRia_EnterNumber(app);

            if (provider.Keyboard == KeyBoardType.AdvancedEnterNumber)
                return new NorteRia_AdvancedEnterNumber(app);

            // The bank, multiphone and free-requisite pages take an extra string argument, which
            // is passed empty here.
            if (provider.Keyboard == KeyBoardType.Bank1)
                return new NorteRia_BankEnterNumber(app, "");

            if (provider.Keyboard == KeyBoardType.Bank2)
                return new NorteRia_BankEnterNumber2(app, "");

            if (provider.Keyboard == KeyBoardType.Bank3)
                return new NorteRia_BankEnterNumber3(app, "");

            if (provider.Keyboard == KeyBoardType.MultiPhone)
                return new NorteRia_PhoneAndDocPage(app, "");

            if (provider.Keyboard == KeyBoardType.FreeRequisit)
                return new NorteRia_FreeRequisitNumber(app, "");

            if (provider.Keyboard == KeyBoardType.KbNumberAndFIO)
            {
                if (MultiFormFactory.IsMultiform(provider.VisualizationID))
                    return new NorteRia_IndividualEnterNumber<Pages.Theme1.MultiForm>(app);
                else
                if  (dpage.ContainsKey(provider.VisualizationID))
                {
                    // For key 5033 the string "Pages.Theme1.CreditCard, Pages" names the type and
                    // its assembly. MakeGenericType closes NorteRia_IndividualEnterNumber over
                    // that type, and Activator calls its constructor that takes App.
                    Type type = Type.GetType(dpage[provider.VisualizationID]);
                    Type basetype = typeof(NorteRia_IndividualEnterNumber<>);
                    Type newgeneric = basetype.MakeGenericType(type);
                    return Activator.CreateInstance(newgeneric, new object[] { app }) as IBasePageType;
                }
                else
                    if (provider.Service_Id == "5999")
                        return new LorraRel_Promo(app);
                    else
                        return new NorteRia_InformationPage(app, "Извините! Данный провайдер на этой теме не поддерживается!");
            }

            return new NorteRia_InformationPage(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
        }

        /// <summary>
        /// Maps a provider VisualizationID to an assembly-qualified page type name for the
        /// reflection branch above. Several IDs may share one page type, as 4184, 4176 and 4234 do.
        /// </summary>
        private static Dictionary<long, string> dpage = new Dictionary<long, string>() 
        {
            //Pegas
            {4215, "Pages.Theme1.TravelOperationPegas, Pages"},
            {4184, "Pages.Theme1.TravelOperation2, Pages"},
            {4176, "Pages.Theme1.TravelOperation2, Pages"},
            {4234, "Pages.Theme1.TravelOperation2, Pages"},
            {4484, "Pages.Theme1.PegasTouristik, Pages"},
            //BiblioGlobus
            {4447, "Pages.Theme1.BiblioTravel, Pages"},
            //Mouzenidis
            {4639, "Pages.Theme1.MouzenidisTour, Pages"},
            //Coral
            {4605, "Pages.Theme1.CoralTravel, Pages"},
            //Credit Card
            {5033, "Pages.Theme1.CreditCard, Pages"},
            {5533, "Pages.Theme1.CreditCard, Pages"},
            //Rostelecom
            {9265, "Pages.Theme1.Rostelecom, Pages"},
            {9266, "Pages.Theme1.Rostelecom, Pages"}
        };
    }
}

/*
 * Maps menu items to SollaTro screens. GetMenu sends a null group, or a SMOKE or CALCULATOR group,
 * to an information page, and every other group to the groups-and-providers list. GetPage chooses
 * the provider screen from the provider's keyboard type. Individual providers get a page type
 * looked up by VisualizationID in dpage, a multiform page, or an information message.
 */
using System;
using Pages;
using Pages.SollaTro;
using Integrator.States.SollaTro;
using System.Collections.Generic;
namespace Integrator.States.SollaTro.Factories
{
    public static class SollaTroEnterNumberFactory
    {
        public static IBasePageType GetMenu(pelranix.MenuItem item, App app)
        {
            if (item == null || item.ProviderType == pelranix.PaymentClientTypeProvider.SMOKE || item.ProviderType == pelranix.PaymentClientTypeProvider.CALCULATOR)
                return new SollaTroInformation(app, "Извините! Данная группа временно не доступна!");
            return new SollaTroGroupsAndProviders(app);
        }
        /// <summary>
        /// Values are type names with an assembly name after the comma, resolved at run time by
        /// Type.GetType; each type must be valid as the type argument of
        /// SollaTroIndividualProvider&lt;&gt;.
        /// </summary>
        private static Dictionary<long, string> dpage = new Dictionary<long, string>()
        {
            {4205, "Pages.SollaTro.UWalletPage, Pages"},
            {9001, "Pages.SollaTro.KzTelecomPage, Pages"}
        };
        public static IBasePageType GetPage(pelranix.MenuItem item, App app)
        {
            // The as cast yields null for any item that is not a ProviderItem, so such items get
            // the same "not available" page as blocked providers.
            pelranix.ProviderItem provider = item as pelranix.ProviderItem;
            if (provider == null || provider.IsBlocked)
                return new SollaTroInformation(app, "Извините! Данный провайдер временно не доступен!");
            if (provider.Keyboard == pelranix.KeyBoardType.Mobile)
                return new SollaTroMobileProvider(app);
         
            if (provider.Keyboard == pelranix.KeyBoardType.Number)
                return new SollaTroNumberProvider(app);           
         
            if (provider.Keyboard == pelranix.KeyBoardType.Advanced)
                return new SollaTroAdvancedProvider(app);


            if (provider.Keyboard == pelranix.KeyBoardType.Individual)
            {
                if (dpage.ContainsKey(provider.VisualizationID))
                {
                    // Type.GetType returns null for a name it cannot resolve, and MakeGenericType
                    // then throws.
                    var t = Type.GetType(dpage[provider.VisualizationID]);
             
                    Type newType = typeof(SollaTroIndividualProvider<>);            
                    Type constructed = newType.MakeGenericType(t);                  
                    // Activator.CreateInstance calls the constructor of the built generic type
                    // that takes the App argument.
                    return (IBasePageType)Activator.CreateInstance(constructed, new object[] { app });
                }

                // dpage is checked first, so an id present in both dpage and the multiform set
                // gets the dpage page.
                if (MultiFormFactoryKZ.IsMultiform(provider.VisualizationID))
                    return new SollaTroIndividualProvider<MultiFormPage>(app);

                return new SollaTroInformation(app, "Извините! Данный провайдер на этой теме не поддерживается!");
            }
            // Reached for any keyboard type other than Mobile, Number, Advanced and Individual.
            return new SollaTroInformation(app, "Извините! Данная категория провайдеров на этой теме не поддерживается!");
        }
    }
}

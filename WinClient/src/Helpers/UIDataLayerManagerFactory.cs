using System;
using System.Collections.Generic;
using ClientServer;
using pelranix;

namespace WinClient.Helpers
{
    /// <summary>
    /// Каталог провайдеров кассы - один на программу: профиль config\MyProfile.xml и кастомные
    /// провайдеры, загруженные с сервера (config\customProviders.xml). Многопольные кастомные
    /// провайдеры, известные каталогу, получают форму в MultiFormFactory.
    /// </summary>
    public static class UIDataLayerManagerFactory
    {
        private const string ProfileName = "MyProfile";
        private static readonly object sync = new object();
        private static IUIDataLayerManager instance;

        public static IUIDataLayerManager GetInstance()
        {
            lock (sync)
            {
                if (instance == null)
                {
                    IList<CustomProviderMF2> customProviders = null;
                    try
                    {
                        customProviders = CustomProviderClientManager.LoadCustomProviders();
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Загрузка кастомных провайдеров", ex);
                    }

                    instance = new UIDataLayerManagerBuilder(ProfileName, Theme.Classic)
                        .Get_UIDataLayerManager(customProviders, App.CurrentCountry, false);

                    if (customProviders != null && customProviders.Count > 0)
                        AddMultiforms(customProviders);
                }
                return instance;
            }
        }

        private static void AddMultiforms(IList<CustomProviderMF2> customProviders)
        {
            foreach (CustomProviderMF2 provider in customProviders)
            {
                //добавляем в расширенный список только множественные поля
                if (provider.ListField != null && provider.ListField.Count > 1
                    && instance.GetProviderByServiceId(provider.ServiceID) != null)
                {
                    MultiFormFactory.AddCustomProviderMF(provider);
                }
            }
        }
    }
}

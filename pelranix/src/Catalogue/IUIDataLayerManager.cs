using System.Collections.Generic;

namespace pelranix
{
    /// <summary>Меню провайдеров терминала (дерево групп и провайдеров из профиля)</summary>
    public interface IUIDataLayerManager
    {
        Theme CurrentTheme { get; set; }

        /// <summary>Корневые группы</summary>
        List<MenuItem> GetRoot(Theme theme);
        /// <summary>Пункты группы, видимые программе clientType</summary>
        List<MenuItem> GetSubTree(MenuItem item, PaymentClientType clientType);
        bool HasChild(MenuItem item);
        /// <summary>Все провайдеры группы и её подгрупп</summary>
        IEnumerable<ProviderItem> GetAllProviders(long groupId, PaymentClientType clientType);

        MenuItem GetItemById(long visualizationId);
        ProviderItem GetProviderByServiceId(string serviceId);
        /// <summary>Провайдеры, в названии которых есть строка filter</summary>
        List<MenuItem> GetProvidersByFilter(string filter);
        /// <summary>Провайдеры по списку кодов услуг (неизвестные пропускаются)</summary>
        List<MenuItem> GetTemplate(string[] serviceIds);
        /// <summary>Номер группы, в которой стоит пункт (0 у корневых)</summary>
        int GetItemGroupId(MenuItem item);

        MenuItem GetMobile();
        MenuItem GetMobileSng();
        MenuItem GetBank();
        MenuItem GetInternet();
        MenuItem GetEntertainment();
        MenuItem GetBukmeker();
        MenuItem GetGame();
        MenuItem GetZKX();
        bool IsMobile(MenuItem item);
        bool IsVtbTerminal();

        /// <summary>Закрывает провайдеров с этими кодами услуг (запрет сервера), остальные открывает</summary>
        void UpdateDisableProviderList(string[] serviceIds);
        /// <summary>Порядок пунктов в группах по рейтингу (VisualizationID → число выборов)</summary>
        void SetCustomSort(IDictionary<long, int> rating);
        /// <summary>Онлайн-проверка номера по умолчанию (из профиля)</summary>
        List<OnlineCheckItem> GetDefaultOnlineCheck();
        void SetOnlineCheckMode(List<OnlineCheckItem> modes);
    }
}

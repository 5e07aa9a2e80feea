using System;
using System.Collections.Generic;
using System.Linq;

namespace pelranix
{
    /// <summary>Меню провайдеров, построенное UIDataLayerManagerBuilder из профиля</summary>
    public class UIDataLayerManager : IUIDataLayerManager
    {
        readonly List<MenuItem> roots = new List<MenuItem>();
        readonly Dictionary<long, MenuItem> byId = new Dictionary<long, MenuItem>();
        readonly Dictionary<string, ProviderItem> byServiceId = new Dictionary<string, ProviderItem>();
        readonly bool isVtbTerminal;
        readonly List<OnlineCheckItem> defaultOnlineCheck = new List<OnlineCheckItem>();
        IDictionary<long, int> rating = new Dictionary<long, int>();
        Theme currentTheme;

        internal UIDataLayerManager(bool isVtbTerminal)
        {
            this.isVtbTerminal = isVtbTerminal;
        }

        internal void Add(MenuItem item, MenuItem group)
        {
            item.Group = group;
            (group == null ? roots : group.Children).Add(item);
            byId[item.VisualizationID] = item;
            ProviderItem p = item as ProviderItem;
            if (p != null)
            {
                if (!byServiceId.ContainsKey(p.Service_Id)) byServiceId.Add(p.Service_Id, p);
                defaultOnlineCheck.Add(new OnlineCheckItem { ID = p.VisualizationID, Value = p.NeedAuthorization });
            }
        }

        public Theme CurrentTheme
        {
            get { return currentTheme; }
            set
            {
                currentTheme = value;
                foreach (MenuItem item in byId.Values) item.CurrentTheme = value;
            }
        }

        public List<MenuItem> GetRoot(Theme theme)
        {
            return Sorted(roots);
        }

        public List<MenuItem> GetSubTree(MenuItem item, PaymentClientType clientType)
        {
            return Sorted(item.Children.Where(x => IsVisible(x, clientType)));
        }

        public bool HasChild(MenuItem item)
        {
            return item.Children.Count > 0;
        }

        public IEnumerable<ProviderItem> GetAllProviders(long groupId, PaymentClientType clientType)
        {
            MenuItem group = GetItemById(groupId);
            List<ProviderItem> result = new List<ProviderItem>();
            if (group != null) Collect(group, clientType, result);
            return result;
        }

        void Collect(MenuItem group, PaymentClientType clientType, List<ProviderItem> result)
        {
            foreach (MenuItem child in GetSubTree(group, clientType))
            {
                if (child is ProviderItem) result.Add((ProviderItem)child);
                else Collect(child, clientType, result);
            }
        }

        /// <summary>Только веб-провайдеры не видны никому, провайдеры кассы не видны киоску</summary>
        static bool IsVisible(MenuItem item, PaymentClientType clientType)
        {
            if (item.ProviderType == PaymentClientTypeProvider.OnlyWeb) return false;
            if (item.ProviderType == PaymentClientTypeProvider.OnlyWinClient)
                return clientType == PaymentClientType.AUTO || clientType == PaymentClientType.FilialTerminal;
            return true;
        }

        List<MenuItem> Sorted(IEnumerable<MenuItem> items)
        {
            return items.OrderByDescending(x => rating.ContainsKey(x.VisualizationID) ? rating[x.VisualizationID] : 0)
                .ThenBy(x => x.Priority).ToList();
        }

        public MenuItem GetItemById(long visualizationId)
        {
            MenuItem item;
            return byId.TryGetValue(visualizationId, out item) ? item : null;
        }

        public ProviderItem GetProviderByServiceId(string serviceId)
        {
            ProviderItem item;
            return serviceId != null && byServiceId.TryGetValue(serviceId, out item) ? item : null;
        }

        public List<MenuItem> GetProvidersByFilter(string filter)
        {
            string f = (filter ?? string.Empty).Trim();
            return byId.Values.OfType<ProviderItem>()
                .Where(p => p.Label != null && p.Label.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(p => p.Label).Cast<MenuItem>().ToList();
        }

        public List<MenuItem> GetTemplate(string[] serviceIds)
        {
            return (serviceIds ?? new string[0]).Select(GetProviderByServiceId).Where(p => p != null).Cast<MenuItem>().ToList();
        }

        public int GetItemGroupId(MenuItem item)
        {
            return item == null || item.Group == null ? 0 : (int)item.Group.VisualizationID;
        }

        MenuItem Kind(string kind)
        {
            return byId.Values.FirstOrDefault(x => !(x is ProviderItem) && string.Equals(x.Kind, kind, StringComparison.OrdinalIgnoreCase));
        }

        public MenuItem GetMobile() { return Kind("Mobile"); }
        public MenuItem GetMobileSng() { return Kind("MobileSng"); }
        public MenuItem GetBank() { return Kind("Bank"); }
        public MenuItem GetInternet() { return Kind("Internet"); }
        public MenuItem GetEntertainment() { return Kind("Entertainment"); }
        public MenuItem GetBukmeker() { return Kind("Bukmeker"); }
        public MenuItem GetGame() { return Kind("Game"); }
        public MenuItem GetZKX() { return Kind("ZKX"); }

        /// <summary>Пункт из группы мобильной связи (или сама эта группа)</summary>
        public bool IsMobile(MenuItem item)
        {
            MenuItem mobile = GetMobile();
            for (MenuItem x = item; x != null; x = x.Group)
                if (mobile != null && x == mobile) return true;
            return false;
        }

        public bool IsVtbTerminal()
        {
            return isVtbTerminal;
        }

        public void UpdateDisableProviderList(string[] serviceIds)
        {
            HashSet<string> banned = new HashSet<string>(serviceIds ?? new string[0]);
            foreach (ProviderItem p in byId.Values.OfType<ProviderItem>())
                p.IsBlocked = p.BlockedInProfile || banned.Contains(p.Service_Id);
        }

        public void SetCustomSort(IDictionary<long, int> rating)
        {
            this.rating = rating ?? new Dictionary<long, int>();
        }

        public List<OnlineCheckItem> GetDefaultOnlineCheck()
        {
            return defaultOnlineCheck.Select(x => new OnlineCheckItem { ID = x.ID, Value = x.Value }).ToList();
        }

        public void SetOnlineCheckMode(List<OnlineCheckItem> modes)
        {
            if (modes == null) return;
            foreach (OnlineCheckItem m in modes)
            {
                MenuItem item = GetItemById(m.ID);
                if (item != null) item.NeedAuthorization = m.Value;
            }
        }
    }
}

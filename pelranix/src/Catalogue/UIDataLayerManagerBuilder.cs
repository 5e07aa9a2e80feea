using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using ClientServer;
using ProfilesOfProviders;

namespace pelranix
{
    /// <summary>
    /// Строит меню провайдеров из файла профиля config\NAME.xml. Файл записан классами профиля
    /// ClientServer (ProfilesOfProviders): элементы IntGroup и IntProvider, атрибуты - их свойства;
    /// вложенный Visual - IntVisualization (название и картинка), вложенный ProfilesProvider - лимиты
    /// провайдера. Parent группы и Group провайдера - номера групп (GroupID, 0 - корень).
    /// IntGroup.Notes задаёт вид группы (Mobile, MobileSng, Bank, Internet, Entertainment, Bukmeker,
    /// Game, ZKX); IntProvider может нести ProviderType и NeedPaymentSplit. OnLineCheckNumber:
    /// 0 - без проверки, 1 - онлайн-проверка, 2 - строгая проверка.
    /// </summary>
    public class UIDataLayerManagerBuilder
    {
        readonly string profileName;
        readonly Theme theme;

        public UIDataLayerManagerBuilder(string profileName, Theme theme)
        {
            this.profileName = profileName;
            this.theme = theme;
        }

        /// <summary>Меню из профиля и кастомных провайдеров (те, которых нет в профиле, встают в свою группу)</summary>
        public IUIDataLayerManager Get_UIDataLayerManager(IList<CustomProviderMF2> customProviders, Country country, bool isVtbTerminal)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(XmlFile.PathOf("config\\" + profileName + ".xml"));

            Dictionary<int, IntGroup> groups = new Dictionary<int, IntGroup>();
            Dictionary<IntGroup, int> parents = new Dictionary<IntGroup, int>();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("IntGroup"))
            {
                IntGroup g = Fill(new IntGroup(), e);
                g.Visual = Fill(new IntVisualization(), e["Visual"]);
                g.Providers = new List<IntProvider>();
                groups.Add(g.GroupID, g);
                parents[g] = Int(e, "Parent");
            }
            foreach (KeyValuePair<IntGroup, int> p in parents)
                if (p.Value != 0) p.Key.Parent = Group(groups, p.Value, "Parent");

            List<IntProvider> providers = new List<IntProvider>();
            Dictionary<IntProvider, XmlElement> elements = new Dictionary<IntProvider, XmlElement>();
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("IntProvider"))
            {
                IntProvider p = Fill(new IntProvider(), e);
                p.Visual = Fill(new IntVisualization(), e["Visual"]);
                p.Group = Group(groups, Int(e, "Group"), "Group");
                p.Group.Providers.Add(p);
                providers.Add(p);
                elements[p] = e;
            }

            UIDataLayerManager manager = new UIDataLayerManager(isVtbTerminal);
            HashSet<string> strongCheck = new HashSet<string>();
            List<string> noCommission = new List<string>();
            Dictionary<IntGroup, MenuItem> groupItems = new Dictionary<IntGroup, MenuItem>();
            foreach (IntGroup g in groups.Values)
            {
                MenuItem item = g.Parent == null ? (MenuItem)new RootGroupItem(g.GroupID, Label(g.Visual)) : new SubGroupItem(g.GroupID, Label(g.Visual));
                item.Image = Picture(g.Visual);
                item.Priority = g.Priority;
                item.Kind = g.Notes;
                groupItems.Add(g, item);
            }
            foreach (IntGroup g in groups.Values)
                manager.Add(groupItems[g], g.Parent == null ? null : groupItems[g.Parent]);

            foreach (IntProvider p in providers)
            {
                XmlElement e = elements[p];
                ProfilesProvider limits = Fill(new ProfilesProvider(), e["ProfilesProvider"]);
                ProviderItem item = new ProviderItem(p.Visual.ID, Label(p.Visual) ?? limits.Name, p.ServiceID)
                {
                    Image = Picture(p.Visual),
                    Priority = p.Priority,
                    NeedAuthorization = p.OnLineCheckNumber > 0,
                    PrefixNumber = p.PrefixNumber == "nnnnnn" ? string.Empty : p.PrefixNumber ?? string.Empty,
                    IsBlocked = p.IsBlocked || limits.IsBlocked,
                    BlockedInProfile = p.IsBlocked || limits.IsBlocked,
                    MinPaymentSumm = limits.MinPaymentSumm,
                    MaxPaymentSumm = limits.MaxPaymentSumm,
                    MinLength = limits.MinNumberLength,
                    MaxLength = limits.MaxNumberLength,
                    TopText = p.TopText,
                    BottomText = p.BottomText,
                    NeedPaymentSplit = e.GetAttribute("NeedPaymentSplit") == "true",
                    ProviderType = e.HasAttribute("ProviderType")
                        ? (PaymentClientTypeProvider)Enum.Parse(typeof(PaymentClientTypeProvider), e.GetAttribute("ProviderType"))
                        : PaymentClientTypeProvider.Both
                };
                item.SetKeyboardType((KeyBoardType)p.Keyboard);
                manager.Add(item, groupItems[p.Group]);
                if (p.OnLineCheckNumber == 2) strongCheck.Add(p.ServiceID);
                if (limits.NoComission) noCommission.Add(p.ServiceID);
            }

            if (customProviders != null)
                foreach (CustomProviderMF2 cp in customProviders)
                {
                    IntGroup g;
                    if (manager.GetProviderByServiceId(cp.ServiceID) != null || !groups.TryGetValue((int)cp.MainGroupID, out g))
                        continue;
                    ProviderItem item = new ProviderItem(cp.VisualID, cp.Name, cp.ServiceID);
                    item.SetKeyboardType(cp.ListField != null && cp.ListField.Count > 1 ? KeyBoardType.Multiform : KeyBoardType.Number);
                    manager.Add(item, groupItems[g]);
                }

            OnlineCheckListRU.Services = strongCheck;
            NoCommissionKZProvider.Services = noCommission;
            manager.CurrentTheme = theme;
            return manager;
        }

        static IntGroup Group(Dictionary<int, IntGroup> groups, int id, string what)
        {
            IntGroup g;
            if (!groups.TryGetValue(id, out g))
                throw new FormatException("Профиль провайдеров: нет группы " + id + " (" + what + ")");
            return g;
        }

        static string Label(IntVisualization v)
        {
            return v == null ? null : v.Label;
        }

        static string Picture(IntVisualization v)
        {
            return v == null || string.IsNullOrEmpty(v.Theme1) ? null : XmlFile.PathOf("Images\\" + v.Theme1);
        }

        static int Int(XmlElement e, string name)
        {
            return e.HasAttribute(name) ? int.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>Простые свойства объекта профиля из одноимённых атрибутов элемента</summary>
        static T Fill<T>(T target, XmlElement e)
        {
            if (e == null) return target;
            foreach (XmlAttribute a in e.Attributes)
            {
                PropertyInfo pi = typeof(T).GetProperty(a.Name);
                if (pi == null || !pi.CanWrite) continue;
                Type t = pi.PropertyType;
                if (t == typeof(string)) pi.SetValue(target, a.Value, null);
                else if (t == typeof(bool) || t == typeof(int) || t == typeof(long) || t == typeof(decimal))
                    pi.SetValue(target, Convert.ChangeType(a.Value, t, CultureInfo.InvariantCulture), null);
            }
            return target;
        }
    }
}

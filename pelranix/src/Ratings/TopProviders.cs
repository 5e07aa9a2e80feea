using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServer;

namespace pelranix
{
    /// <summary>
    /// Топ провайдеров терминала от сервера (config\topproviders.xml): пять главных мест и
    /// дополнительные. Пустое место в ответе сервера оставляет прежнего провайдера на этом месте.
    /// </summary>
    public class TopProvidersManager
    {
        internal const string FileName = "config\\topproviders.xml";
        List<long> top;

        public TopProvidersManager(Country country)
        {
            top = Load();
        }

        public List<long> TOP5 { get { return Take(5); } }
        public List<long> TOP6 { get { return Take(6); } }
        public List<long> TOP8 { get { return Take(8); } }
        public List<long> TOP12 { get { return Take(12); } }

        List<long> Take(int count)
        {
            return top.Where(id => id != 0).Take(count).ToList();
        }

        public void SetCustomTop(long?[] tops)
        {
            List<long> merged = new List<long>();
            for (int i = 0; i < Math.Max(tops.Length, top.Count); i++)
            {
                long? id = i < tops.Length ? tops[i] : null;
                merged.Add(id ?? (i < top.Count ? top[i] : 0));
            }
            XmlFile.Save(FileName, merged.ToArray());
            top = merged;
        }

        internal static List<long> Load()
        {
            if (!File.Exists(XmlFile.PathOf(FileName))) return new List<long>();
            try
            {
                return XmlFile.Load<long[]>(FileName).ToList();
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("TopProvidersManager", ex);
                return new List<long>();
            }
        }
    }

    /// <summary>Все места топа сервера (до 36), по порядку</summary>
    public static class TopProviders36
    {
        public static List<long> GetTotalTop()
        {
            return TopProvidersManager.Load().Where(id => id != 0).Take(36).ToList();
        }
    }

    /// <summary>Рейтинг пунктов меню по числу выборов на терминале (config\menurating.xml)</summary>
    public static class MenuRatingService
    {
        const string FileName = "config\\menurating.xml";
        static readonly object sync = new object();
        static SerializableDictionary<long, int> items;

        static SerializableDictionary<long, int> Items
        {
            get
            {
                if (items == null)
                {
                    items = new SerializableDictionary<long, int>();
                    if (File.Exists(XmlFile.PathOf(FileName)))
                        try { items = XmlFile.Load<SerializableDictionary<long, int>>(FileName); }
                        catch (Exception ex) { Logs.AddToExceptionLog("MenuRatingService", ex); }
                }
                return items;
            }
        }

        /// <summary>VisualizationID → число выборов</summary>
        public static IDictionary<long, int> GetItems()
        {
            lock (sync) return new Dictionary<long, int>(Items);
        }

        /// <summary>Пункты по убыванию числа выборов</summary>
        public static List<long> GetTOP()
        {
            lock (sync) return Items.OrderByDescending(x => x.Value).ThenBy(x => x.Key).Select(x => x.Key).ToList();
        }

        public static void IncrementCount(long visualizationId)
        {
            lock (sync)
            {
                int count;
                Items.TryGetValue(visualizationId, out count);
                Items[visualizationId] = count + 1;
                XmlFile.Save(FileName, Items);
            }
        }
    }
}

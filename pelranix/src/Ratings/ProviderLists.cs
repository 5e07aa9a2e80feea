using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace pelranix
{
    /// <summary>
    /// Провайдеры, которые закрываются при неисправном принтере (список от сервера,
    /// config\providertroubles.xml): без чека платить им нельзя.
    /// </summary>
    public class ProviderTroublesManager
    {
        const string FileName = "config\\providertroubles.xml";
        static readonly ProviderTroublesManager instance = new ProviderTroublesManager();
        HashSet<string> services = new HashSet<string>();

        public static ProviderTroublesManager Instance { get { return instance; } }

        /// <summary>Принтер неисправен (выставляет программа по статусу принтера)</summary>
        public bool HasPrinterTroubles { get; set; }

        public bool IsExistsSourceFile { get { return File.Exists(XmlFile.PathOf(FileName)); } }

        public bool IsDisableService(string serviceId)
        {
            return HasPrinterTroubles && serviceId != null && services.Contains(serviceId);
        }

        public void loadProviderTroublesList()
        {
            services = new HashSet<string>(XmlFile.Load<string[]>(FileName));
        }

        public void saveProviderTroublesList(string[] serviceIds)
        {
            XmlFile.Save(FileName, serviceIds ?? new string[0]);
            services = new HashSet<string>(serviceIds ?? new string[0]);
        }
    }

    /// <summary>Режимы онлайн-проверки номера, присланные сервером (config\onlinecheck.xml)</summary>
    public static class OnlineCheckNumberModeManger
    {
        const string FileName = "config\\onlinecheck.xml";

        /// <summary>Сохранённые режимы; пустой список, если сервер их ещё не присылал</summary>
        public static List<OnlineCheckItem> ProviderList
        {
            get
            {
                if (!File.Exists(XmlFile.PathOf(FileName))) return new List<OnlineCheckItem>();
                try
                {
                    return XmlFile.Load<SerializableDictionary<long, bool>>(FileName)
                        .Select(x => new OnlineCheckItem { ID = x.Key, Value = x.Value }).ToList();
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("OnlineCheckNumberModeManger", ex);
                    return new List<OnlineCheckItem>();
                }
            }
        }

        public static void SaveInFile(IDictionary<long, bool> modes)
        {
            XmlFile.Save(FileName, new SerializableDictionary<long, bool>(modes));
        }
    }

    /// <summary>Провайдеры со строгой онлайн-проверкой (в профиле IntProvider.OnLineCheckNumber = 2)</summary>
    public static class OnlineCheckListRU
    {
        internal static HashSet<string> Services = new HashSet<string>();

        public static bool IsStrongCheck(string serviceId)
        {
            return serviceId != null && Services.Contains(serviceId);
        }
    }

    /// <summary>Провайдеры без комиссии (в профиле ProfilesProvider.NoComission)</summary>
    public static class NoCommissionKZProvider
    {
        internal static List<string> Services = new List<string>();

        public static List<string> GetProviders()
        {
            return new List<string>(Services);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace pelranix.LorraRel
{
    /// <summary>Поле формы ввода реквизитов провайдера кошелька</summary>
    public class ProviderField
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string Title { get; set; }
        /// <summary>Регулярное выражение проверки значения (пусто - любое)</summary>
        [XmlAttribute] public string Regex { get; set; }
    }

    /// <summary>Провайдер, доступный для оплаты из кошелька</summary>
    public class Provider
    {
        [XmlAttribute] public string ProviderId { get; set; }
        [XmlAttribute] public string ProviderName { get; set; }
        [XmlAttribute] public long GroupId { get; set; }
        [XmlAttribute] public bool IsEnable { get; set; }
        [XmlAttribute] public decimal MinPaymentSumm { get; set; }
        [XmlAttribute] public decimal MaxPaymentSumm { get; set; }
        [XmlElement("Field")] public List<ProviderField> Fields { get; set; } = new List<ProviderField>();

        /// <summary>Достаточно ввести один номер (иначе нужна многополевая форма)</summary>
        public bool IsSimpleInputForm()
        {
            return Fields == null || Fields.Count <= 1;
        }
    }

    public class LorraRelGroup
    {
        [XmlAttribute] public long GroupId { get; set; }
        [XmlAttribute] public string GroupName { get; set; }
    }

    /// <summary>Справочник провайдеров кошелька (config\LorraRelProviders.xml)</summary>
    [XmlRoot("LorraRel")]
    public class LorraRelProviders
    {
        [XmlArrayItem("Group")] public LorraRelGroup[] Groups { get; set; }
        [XmlArrayItem("Provider")] public Provider[] Items { get; set; }
    }

    public class ProvidersManager
    {
        const string FileName = "config\\LorraRelProviders.xml";
        static ProvidersManager instance;

        public static ProvidersManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProvidersManager();
                    try
                    {
                        if (File.Exists(XmlFile.PathOf(FileName)))
                            instance.LorraRelProviders = XmlFile.Load<LorraRelProviders>(FileName);
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Чтение провайдеров LorraRel", ex);
                    }
                }
                return instance;
            }
        }

        /// <summary>null, пока справочник не загружен</summary>
        public LorraRelProviders LorraRelProviders { get; private set; }

        public List<LorraRelGroup> LorraRelGroups
        {
            get { return LorraRelProviders == null || LorraRelProviders.Groups == null ? new List<LorraRelGroup>() : LorraRelProviders.Groups.ToList(); }
        }

        IEnumerable<Provider> Items
        {
            get { return LorraRelProviders == null || LorraRelProviders.Items == null ? new Provider[0] : LorraRelProviders.Items; }
        }

        public List<Provider> GetByGroupId(long groupId)
        {
            return Items.Where(p => p.GroupId == groupId).ToList();
        }

        /// <summary>Любимые провайдеры пользователя в его порядке, дополненные до 8 первыми доступными</summary>
        public List<Provider> GetTop8Providers(IEnumerable<string> top)
        {
            List<Provider> result = (top ?? new string[0]).Select(id => Items.FirstOrDefault(p => p.ProviderId == id)).Where(p => p != null).ToList();
            result.AddRange(Items.Where(p => p.IsEnable && !result.Contains(p)).Take(Math.Max(0, 8 - result.Count)));
            return result.Take(8).ToList();
        }
    }

    /// <summary>Пользователь кошелька, вошедший на терминале</summary>
    public class LorraRelUser
    {
        public LorraRelUser(string phoneNumber, string password, decimal balance, string[] roles)
        {
            PhoneNumber = phoneNumber;
            Password = password;
            Balance = balance;
            Roles = roles ?? new string[0];
            Top8Providers = new List<string>();
        }

        public string PhoneNumber { get; private set; }
        public string Password { get; private set; }
        public decimal Balance { get; private set; }
        public string[] Roles { get; private set; }
        /// <summary>Коды любимых провайдеров пользователя</summary>
        public List<string> Top8Providers { get; private set; }

        public void SetBalance(decimal balance) { Balance = balance; }
    }
}

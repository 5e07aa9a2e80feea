// Заменитель сервера кассы (stubs/WinServer): его данные из папки данных (server.xml, commissions.xml, файлы
// сертификатов). Терминалы с кассиром, балансом агента, дневным лимитом и последними номерами; реквизиты агента;
// провайдеры с правилом номера, запретом и местом в популярных; перенесённые номера; кастомные провайдеры; курс USD.
// Состояние (принятые платежи, балансы, ключ машины) держится в памяти на время работы.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ClientServer;

namespace WinServer
{
    public class ServerData
    {
        public class Terminal
        {
            public long Id;
            public string Login;
            public string Password;
            public decimal Balance;
            public decimal DayLimit;
            public decimal Overdraft;
            public long LastTransaction;
            public long LastReceipt;
            public bool CreditPay;
            public string Certificate;
            public string CertificatePassword;
            public string UniqueKey;
            public DateTime LastPing;
            public Dictionary<long, SafePayment> Payments = new Dictionary<long, SafePayment>();
        }

        public class Provider
        {
            public string ServiceId;
            public Regex Rule;
            public bool Banned;
            public int Top;
        }

        public string Folder;
        public decimal UsdRate;
        public List<Terminal> Terminals = new List<Terminal>();
        public List<Provider> Providers = new List<Provider>();
        public Dictionary<string, string> AgentDetails = new Dictionary<string, string>();
        public Dictionary<string, string> Ported = new Dictionary<string, string>();
        public List<CustomProviderMF> CustomProviders = new List<CustomProviderMF>();
        public HashSet<string> Wallets = new HashSet<string>();

        public string CommissionsPath { get { return Path.Combine(Folder, "commissions.xml"); } }

        public static ServerData Load(string folder)
        {
            XElement root = XDocument.Load(Path.Combine(folder, "server.xml")).Root;
            ServerData data = new ServerData { Folder = folder, UsdRate = Money(root, "UsdRate") };
            foreach (XElement t in root.Elements("Terminal"))
                data.Terminals.Add(new Terminal
                {
                    Id = (long)t.Attribute("Id"), Login = (string)t.Attribute("Login"), Password = (string)t.Attribute("Password"),
                    Balance = Money(t, "Balance"), DayLimit = Money(t, "DayLimit"), Overdraft = Money(t, "Overdraft"),
                    LastTransaction = (long?)t.Attribute("LastTransaction") ?? 0, LastReceipt = (long?)t.Attribute("LastReceipt") ?? 0,
                    CreditPay = (bool?)t.Attribute("CreditPay") ?? false,
                    Certificate = (string)t.Attribute("Certificate"), CertificatePassword = (string)t.Attribute("CertificatePassword")
                });
            foreach (XElement d in root.Elements("AgentDetail"))
                data.AgentDetails[(string)d.Attribute("Key")] = (string)d.Attribute("Value");
            foreach (XElement p in root.Elements("Provider"))
                data.Providers.Add(new Provider
                {
                    ServiceId = (string)p.Attribute("ServiceId"), Rule = new Regex((string)p.Attribute("Pattern") ?? ".*"),
                    Banned = (bool?)p.Attribute("Banned") ?? false, Top = (int?)p.Attribute("Top") ?? 0
                });
            foreach (XElement n in root.Elements("Ported"))
                data.Ported[(string)n.Attribute("Number")] = (string)n.Attribute("ServiceId");
            foreach (XElement c in root.Elements("CustomProvider"))
                data.CustomProviders.Add(new CustomProviderMF((string)c.Attribute("Name"), null, (string)c.Attribute("ServiceId"),
                    (long?)c.Attribute("Group") ?? 0, (string)c.Attribute("AddInfo") ?? "",
                    c.Elements("Field").Select(f => new CustomProviderMFField((string)f.Attribute("Name"), (string)f.Attribute("Param"),
                        (int?)f.Attribute("Mask") ?? 0, (string)f.Attribute("Values") ?? "", (bool?)f.Attribute("Required") ?? false,
                        (string)f.Attribute("Default") ?? "")).ToList()));
            return data;
        }

        private static decimal Money(XElement e, string name)
        {
            string value = (string)e.Attribute(name);
            return value == null ? 0m : decimal.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        public Terminal FindTerminal(long id)
        {
            return Terminals.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>Номер годится, если провайдер известен и номер подходит под его правило</summary>
        public bool IsValidNumber(string serviceId, string account)
        {
            Provider provider = Providers.FirstOrDefault(p => p.ServiceId == serviceId);
            return provider != null && account != null && provider.Rule.IsMatch(account);
        }
    }
}

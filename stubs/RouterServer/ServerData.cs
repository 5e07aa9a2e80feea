// Заменитель процессингового сервера: его данные из папки данных (server.xml, commissions.xml).
// Терминалы с паролями и балансом агента, провайдеры с правилом номера, пользователи кошелька LorraRel,
// задания терминалам, сдвиг часов сервера. Состояние (платежи, балансы) держится в памяти на время работы.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RouterServer
{
    public class ServerData
    {
        public class Terminal
        {
            public long Id;
            public string Login;
            public string Password;
            public decimal Balance;
            public decimal Overdraft;
            public Queue<long> Tasks = new Queue<long>();
            public long[] States = new long[0];
            public DateTime CommissionsTaken = DateTime.MinValue;
            public Dictionary<long, ClientServer.SafePayment> Payments = new Dictionary<long, ClientServer.SafePayment>();
        }

        public class Provider
        {
            public string ServiceId;
            public string Name;
            public long Group;
            public string Pattern;
            public bool Blocked;
        }

        public class Wallet
        {
            public string Phone;
            public string Password;
            public decimal Balance;
            public string[] Top;
        }

        public string Folder;
        public TimeSpan ClockOffset;
        public List<Terminal> Terminals = new List<Terminal>();
        public List<Provider> Providers = new List<Provider>();
        public List<Wallet> Wallets = new List<Wallet>();

        public string CommissionsPath { get { return Path.Combine(Folder, "commissions.xml"); } }

        public static ServerData Load(string folder)
        {
            XElement root = XDocument.Load(Path.Combine(folder, "server.xml")).Root;
            ServerData data = new ServerData { Folder = folder, ClockOffset = TimeSpan.FromMinutes((double?)root.Attribute("ClockOffsetMinutes") ?? 0) };
            foreach (XElement t in root.Elements("Terminal"))
            {
                Terminal terminal = new Terminal { Id = (long)t.Attribute("Id"), Login = (string)t.Attribute("Login"), Password = (string)t.Attribute("Password"),
                    Balance = Money(t, "Balance"), Overdraft = Money(t, "Overdraft") };
                foreach (XElement task in t.Elements("Task"))
                    terminal.Tasks.Enqueue((long)task);
                data.Terminals.Add(terminal);
            }
            foreach (XElement p in root.Elements("Provider"))
                data.Providers.Add(new Provider { ServiceId = (string)p.Attribute("ServiceId"), Name = (string)p.Attribute("Name"), Group = (long?)p.Attribute("Group") ?? 0,
                    Pattern = (string)p.Attribute("Pattern"), Blocked = (bool?)p.Attribute("Blocked") ?? false });
            foreach (XElement w in root.Elements("Wallet"))
                data.Wallets.Add(new Wallet { Phone = (string)w.Attribute("Phone"), Password = (string)w.Attribute("Password"), Balance = Money(w, "Balance"),
                    Top = ((string)w.Attribute("Top") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) });
            return data;
        }

        private static decimal Money(XElement e, string name)
        {
            string value = (string)e.Attribute(name);
            return value == null ? 0m : decimal.Parse(value, CultureInfo.InvariantCulture);
        }

        public Terminal FindTerminal(long id)
        {
            return Terminals.FirstOrDefault(t => t.Id == id);
        }

        public Provider FindProvider(string serviceId)
        {
            return Providers.FirstOrDefault(p => p.ServiceId == serviceId);
        }

        public Wallet FindWallet(string phone, string password)
        {
            return Wallets.FirstOrDefault(w => w.Phone == phone && w.Password == password);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace pelranix
{
    /// <summary>Определение оператора по номеру телефона</summary>
    public interface IPhoneBase
    {
        /// <summary>Код услуги оператора номера или пустая строка, если номер ни в одной ёмкости</summary>
        string GetId(string phone);
    }

    /// <summary>
    /// Номерные ёмкости операторов из xml-файла (config\phones.xml):
    /// &lt;phones&gt;&lt;range from="9160000000" to="9169999999" serviceId="100"/&gt;...&lt;/phones&gt;.
    /// Номера - десять последних цифр.
    /// </summary>
    public class PhoneBase : IPhoneBase
    {
        struct Range
        {
            public long From, To;
            public string ServiceId;
        }

        readonly List<Range> ranges = new List<Range>();

        public PhoneBase(string xmlPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            foreach (XmlElement e in doc.DocumentElement.SelectNodes("range"))
                ranges.Add(new Range
                {
                    From = long.Parse(e.GetAttribute("from"), CultureInfo.InvariantCulture),
                    To = long.Parse(e.GetAttribute("to"), CultureInfo.InvariantCulture),
                    ServiceId = e.GetAttribute("serviceId")
                });
        }

        public string GetId(string phone)
        {
            long number;
            if (!PhoneNumber.TryNormalize(phone, out number)) return string.Empty;
            foreach (Range r in ranges)
                if (number >= r.From && number <= r.To) return r.ServiceId;
            return string.Empty;
        }
    }

    internal static class PhoneNumber
    {
        /// <summary>Десять последних цифр номера (без кода страны 7/8)</summary>
        internal static bool TryNormalize(string phone, out long number)
        {
            number = 0;
            string digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.Length < 10) return false;
            return long.TryParse(digits.Substring(digits.Length - 10), NumberStyles.None, CultureInfo.InvariantCulture, out number);
        }
    }

    /// <summary>
    /// База перенесённых номеров (БДПН): файл bdpn.txt в каталоге программы (из архива bdpn.zip),
    /// строки "номер;код услуги".
    /// </summary>
    public class BDPN
    {
        static readonly BDPN instance = new BDPN();
        Dictionary<long, string> numbers = new Dictionary<long, string>();
        bool loaded;

        public static BDPN Instanse
        {
            get
            {
                if (!instance.loaded) instance.Load();
                return instance;
            }
        }

        /// <summary>Перечитывает базу (после загрузки нового архива)</summary>
        public void Load()
        {
            Dictionary<long, string> result = new Dictionary<long, string>();
            string path = XmlFile.PathOf("bdpn.txt");
            try
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split(';');
                    long number;
                    if (parts.Length >= 2 && PhoneNumber.TryNormalize(parts[0], out number))
                        result[number] = parts[1].Trim();
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("BDPN.Load", ex);
            }
            lock (this)
            {
                numbers = result;
                loaded = true;
            }
        }

        public bool TryToGetId(string number, out string serviceId)
        {
            serviceId = null;
            long n;
            return PhoneNumber.TryNormalize(number, out n) && numbers.TryGetValue(n, out serviceId);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace pelranix.TM
{
    /// <summary>Выбор на странице оплаты: пополнение мобильного (фиксированная сумма) или своя сумма</summary>
    public enum PayTypeTM
    {
        Mobile = 0,
        UserSumm = 1
    }

    /// <summary>Префикс мобильного номера и номер оператора (VisID: 1 - TMCELL, 2 - OBMENO)</summary>
    public class OperatorPrefix
    {
        [XmlAttribute] public string Prefix { get; set; }
        [XmlAttribute] public int VisID { get; set; }
    }

    /// <summary>
    /// Оператор по префиксу номера (config\TMPrefixes.xml). Номер берётся без кода страны 993 и без 8:
    /// восемь цифр, префикс - первые цифры.
    /// </summary>
    public static class PrefixFacade
    {
        public const int TMCELL = 1;
        public const int OBMENO = 2;

        static List<OperatorPrefix> prefixes;

        static List<OperatorPrefix> Prefixes
        {
            get
            {
                if (prefixes == null)
                {
                    prefixes = new List<OperatorPrefix>();
                    try
                    {
                        if (File.Exists(XmlFile.PathOf("config\\TMPrefixes.xml")))
                            prefixes = XmlFile.Load<List<OperatorPrefix>>("config\\TMPrefixes.xml");
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Чтение префиксов операторов", ex);
                    }
                }
                return prefixes;
            }
        }

        /// <summary>Оператор номера; 0 - номер не принадлежит ни одному оператору из списка</summary>
        public static int CheckNumberVisID(string number)
        {
            string digits = new string((number ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digits.Length == 11 && digits.StartsWith("993")) digits = digits.Substring(3);
            if (digits.Length == 9 && digits.StartsWith("8")) digits = digits.Substring(1);
            if (digits.Length != 8) return 0;
            OperatorPrefix p = Prefixes.FirstOrDefault(x => digits.StartsWith(x.Prefix));
            return p == null ? 0 : p.VisID;
        }

        public static bool IsTMCELL(string number) { return CheckNumberVisID(number) == TMCELL; }

        public static bool IsOBMENO(string number) { return CheckNumberVisID(number) == OBMENO; }
    }
}

namespace pelranix
{
    /// <summary>Чек TM для принтера TM: две строки заголовка, реквизиты и подвал</summary>
    public class TM_PaymentDetails
    {
        public string Header1 { get; set; }
        public string Header2 { get; set; }
        public Dictionary<string, string> Details { get; set; } = new Dictionary<string, string>();
        public string Footer { get; set; }
    }
}

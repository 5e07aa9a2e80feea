using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using ClientServer;

namespace pelranix
{
    /// <summary>Вид исправления строки</summary>
    public enum StringFixType2
    {
        /// <summary>Постоянный текст с разметкой клавиш: "[Г\отово]" → "Готово"</summary>
        Constant
    }

    public static class StringHelper
    {
        public static bool IsOnlyDigits(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(char.IsDigit);
        }

        /// <summary>Текст для показа: убирает разметку клавиш ([ ] и \)</summary>
        public static string Fix(string text, StringFixType2 type)
        {
            if (text == null) return null;
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
                if (c != '[' && c != ']' && c != '\\') sb.Append(c);
            return sb.ToString();
        }
    }

    /// <summary>Номер счёта в виде, в котором он уходит провайдеру</summary>
    public static class NumberConverter
    {
        /// <summary>Убирает знаки маски ввода (пробелы, скобки, дефисы) из номера</summary>
        public static string Convert(string accountNumber, string serviceId)
        {
            if (accountNumber == null) return null;
            return new string(accountNumber.Where(c => c != ' ' && c != '(' && c != ')' && c != '-').ToArray());
        }
    }

    /// <summary>Строка номера счёта для чека и заявки на платёж</summary>
    public class AccountNumberFormater
    {
        /// <summary>Сумма к зачислению на строку номера не влияет</summary>
        public AccountNumberFormater(decimal amountTo)
        {
        }

        /// <summary>
        /// "Номер телефона/счета: N". Номер из нескольких полей ("поле=значение;...") печатается
        /// по полю в строке.
        /// </summary>
        public string GetAccountNumberLabel(string account)
        {
            if (string.IsNullOrEmpty(account) || account.IndexOf('=') < 0)
                return "Номер телефона/счета: " + account;
            StringBuilder sb = new StringBuilder();
            foreach (string field in account.Split(';'))
            {
                int i = field.IndexOf('=');
                if (i > 0) sb.AppendLine(field.Substring(0, i).Trim() + ": " + field.Substring(i + 1).Trim());
            }
            return sb.ToString().TrimEnd();
        }
    }

    /// <summary>Кастомные провайдеры (многопольные формы) от сервера: config\customProviders.xml</summary>
    public static class CustomProviderClientManager
    {
        const string FileName = "config\\customProviders.xml";

        // список полей - IList, поэтому DataContractSerializer, а не XmlSerializer
        static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(List<CustomProviderMF2>));

        public static IList<CustomProviderMF2> LoadCustomProviders()
        {
            using (FileStream fs = File.OpenRead(XmlFile.PathOf(FileName)))
                return (List<CustomProviderMF2>)serializer.ReadObject(fs);
        }

        public static void SaveCustomProviders(IList<CustomProviderMF2> providers)
        {
            using (FileStream fs = File.Create(XmlFile.PathOf(FileName)))
                serializer.WriteObject(fs, providers.ToList());
        }

        /// <summary>Кассовая программа получает провайдеров без номера визуализации</summary>
        public static void SaveCustomProviders(IList<CustomProviderMF> providers)
        {
            SaveCustomProviders(providers.Select(p => new CustomProviderMF2(p.Name, p.Image, p.ServiceID, p.MainGroupID, 0, p.AddInfo, p.ListField)).ToList());
        }
    }
}

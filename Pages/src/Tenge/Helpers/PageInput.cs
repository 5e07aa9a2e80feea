using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Threading;
using System.Xml;
using ClientServer;

namespace Pages.Tenge.Helpers
{
    /// <summary>
    /// Набор номера, суммы или текста на страницах Tenge и SollaTro: цифры и буквы дописываются,
    /// "arr" стирает последний знак, "clr" очищает всё, "enter" ничего не дописывает
    /// </summary>
    public static class PageInput
    {
        public static bool IsEnter(string key)
        {
            return string.Equals(key, "enter", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Текст после нажатия клавиши; maxLength 0 - длина не ограничена</summary>
        public static string Apply(string text, string key, int maxLength)
        {
            text = text ?? string.Empty;
            if (string.IsNullOrEmpty(key) || IsEnter(key))
                return text;
            if (key == "arr")
                return text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            if (key == "clr")
                return string.Empty;
            if (maxLength > 0 && text.Length + key.Length > maxLength)
                return text;
            return text + key;
        }

        /// <summary>Выполняет действие в потоке страницы (ответы сервера приходят из другого потока)</summary>
        public static void OnPage(DispatcherObject page, Action action)
        {
            if (page.Dispatcher.CheckAccess())
                action();
            else
                page.Dispatcher.BeginInvoke(action);
        }

        /// <summary>Значение параметра "ключ=значение;" из ответа сервера (первый найденный ключ)</summary>
        public static string Value(string answer, params string[] keys)
        {
            if (string.IsNullOrEmpty(answer))
                return null;
            var parser = new StringParser(answer);
            foreach (var key in keys)
            {
                var value = parser.GetParamValue(key);
                if (!string.IsNullOrEmpty(value))
                    return value;
            }
            return null;
        }

        public static decimal ToDecimal(string value)
        {
            decimal result;
            if (string.IsNullOrEmpty(value)
                || !decimal.TryParse(value.Replace(",", "."), NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                return 0;
            return result;
        }

        /// <summary>Сумма для показа: 1500 -> "1500", 12.5 -> "12.50"</summary>
        public static string Money(decimal value)
        {
            return value == decimal.Truncate(value)
                ? decimal.Truncate(value).ToString(CultureInfo.InvariantCulture)
                : value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Строка счёта (инвойса): услуга, её название и сумма к оплате</summary>
    public class InvoiceLine
    {
        public string ServiceId { get; set; }

        public string ServiceName { get; set; }

        public decimal Sum { get; set; }
    }

    /// <summary>
    /// Счёт из ответа онлайн-проверки: xml вида services/service (serviceId, serviceName, userSum
    /// или sum), открытым текстом, в параметре "xml=" или упакованный (InvoiceCompressor)
    /// </summary>
    public static class InvoiceAnswer
    {
        public static List<InvoiceLine> Parse(string answer)
        {
            var lines = new List<InvoiceLine>();
            if (string.IsNullOrEmpty(answer))
                return lines;
            var xml = answer.Trim();
            if (!xml.StartsWith("<"))
            {
                var param = PageInput.Value(xml, "xml");
                if (param != null)
                    xml = param;
                else if (!xml.StartsWith("text="))
                {
                    try { xml = InvoiceCompressor.DecompressString(xml); }
                    catch { return lines; }
                }
            }
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                foreach (XmlNode service in doc.SelectNodes("//service"))
                {
                    var id = service.SelectSingleNode("serviceId");
                    var name = service.SelectSingleNode("serviceName");
                    var sum = service.SelectSingleNode("userSum") ?? service.SelectSingleNode("sum");
                    if (id == null)
                        continue;
                    lines.Add(new InvoiceLine
                    {
                        ServiceId = id.InnerText,
                        ServiceName = name != null ? name.InnerText : id.InnerText,
                        Sum = sum != null ? PageInput.ToDecimal(sum.InnerText) : 0
                    });
                }
            }
            catch
            {
            }
            return lines;
        }

        /// <summary>Выбранные строки в том виде, в каком их читает ввод суммы (services/service/userSum)</summary>
        public static string ToXml(IEnumerable<InvoiceLine> lines)
        {
            var doc = new XmlDocument();
            var root = doc.CreateElement("services");
            doc.AppendChild(root);
            foreach (var line in lines)
            {
                var service = doc.CreateElement("service");
                Add(service, "serviceId", line.ServiceId);
                Add(service, "serviceName", line.ServiceName);
                Add(service, "userSum", line.Sum.ToString(CultureInfo.InvariantCulture));
                root.AppendChild(service);
            }
            return root.OuterXml;
        }

        static void Add(XmlElement parent, string name, string value)
        {
            var element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
        }
    }
}

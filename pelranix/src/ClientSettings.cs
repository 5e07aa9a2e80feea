using System;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace pelranix
{
    /// <summary>
    /// Настройки терминала в config\settings.xml: корень Settings, по элементу на настройку.
    /// Каждое чтение перечитывает файл; отсутствующая или нечитаемая настройка даёт значение по умолчанию.
    /// </summary>
    public partial class ClientSettings
    {
        private static string PATH
        {
            get { return Path.Combine(Environment.CurrentDirectory, "config", "settings.xml"); }
        }

        /// <summary>
        /// Левое поле чека в символах; -1 - не задано
        /// </summary>
        public int LeftMarginPaper
        {
            get { return Get("LeftMarginPaper", -1); }
            set { Set("LeftMarginPaper", value); }
        }

        /// <summary>
        /// Неполная отрезка чека
        /// </summary>
        public bool HalfCutPrinter
        {
            get { return Get("HalfCutPrinter", false); }
            set { Set("HalfCutPrinter", value); }
        }

        private static T Get<T>(string name, T defaultValue)
        {
            try
            {
                var element = File.Exists(PATH) ? XDocument.Load(PATH).Root.Element(name) : null;
                return element == null ? defaultValue : (T)Convert.ChangeType(element.Value.Trim(), typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultValue;
            }
        }

        private static void Set(string name, object value)
        {
            try
            {
                var doc = File.Exists(PATH) ? XDocument.Load(PATH) : new XDocument(new XElement("Settings"));
                doc.Root.SetElementValue(name, Convert.ToString(value, CultureInfo.InvariantCulture));
                Directory.CreateDirectory(Path.GetDirectoryName(PATH));
                doc.Save(PATH);
            }
            catch { }
        }
    }
}

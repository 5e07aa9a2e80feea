using System;
using System.IO;
using System.Xml.Linq;

namespace WinClient.Core
{
    /// <summary>
    /// Скрытые переключатели программы из файла config\secret.xml (корень Settings, по элементу
    /// на переключатель, например &lt;Import&gt;true&lt;/Import&gt;). Нет файла - все выключены.
    /// Файл читается один раз, при первом обращении.
    /// </summary>
    public static class SecretSettings
    {
        private static readonly XElement Root;

        static SecretSettings()
        {
            try
            {
                string path = Environment.CurrentDirectory + "\\config\\secret.xml";
                if (File.Exists(path))
                    Root = XDocument.Load(path).Root;
            }
            catch (Exception ex)
            {
                pelranix.Logs.AddToExceptionLog("SecretSettings", ex);
            }
        }

        /// <summary>Файл скрытых настроек есть</summary>
        public static bool IsExists
        {
            get { return Root != null; }
        }

        /// <summary>Меню импорта платежей из Excel</summary>
        public static bool Import { get { return GetBool("Import"); } }

        /// <summary>Загрузка популярных провайдеров с сервера</summary>
        public static bool TopFromServer { get { return GetBool("TopFromServer"); } }

        /// <summary>Часть провайдеров доступна только в WinClient</summary>
        public static bool XPlatProviders { get { return GetBool("XPlatProviders"); } }

        /// <summary>Не показывать баланс</summary>
        public static bool NoBalance { get { return GetBool("NoBalance"); } }

        /// <summary>Показывать дневной лимит точки</summary>
        public static bool ShowLimit { get { return GetBool("ShowLimit"); } }

        /// <summary>Запрашивать лимит, не показывая его</summary>
        public static bool NoWorkLimit { get { return GetBool("NoWorkLimit"); } }

        /// <summary>Другой вид дубликата чека</summary>
        public static bool AltDuplicate { get { return GetBool("AltDuplicate"); } }

        /// <summary>Папка, куда складываются тексты отправленных чеков; пусто - не складывать</summary>
        public static string CheckPath
        {
            get
            {
                XElement e = Root == null ? null : Root.Element("CheckPath");
                return e == null ? string.Empty : e.Value;
            }
        }

        private static bool GetBool(string name)
        {
            XElement e = Root == null ? null : Root.Element(name);
            bool value;
            return e != null && bool.TryParse(e.Value.Trim(), out value) && value;
        }
    }
}

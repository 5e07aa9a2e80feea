/*
 * Keeps the client's settings as child elements of a Settings root in config\settings.xml under
 * the working directory, each element named after a setting and holding its value as text. Every
 * property getter re-reads the whole file into AllInFile, finds its element by name and parses the
 * text. When the element is absent, the getter appends one holding the value from DefaultValues
 * and returns that. Setters rewrite the first element of that name or append a new one. CreateXml
 * runs before every file access, so a missing file is recreated with an empty root, and every
 * accessor swallows exceptions, making getters fall back to false, 0 or an empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WinClient.Helpers
{
    public class ClientSettings
    {
        #region Константы полей
        /// <summary>
        /// Text used when a setting's element is missing; filled once by the static constructor. A
        /// getter whose name has no entry here cannot create its element: the indexer throws
        /// KeyNotFoundException and the getter falls back to its catch value.
        /// </summary>
        public static Dictionary<string, string> DefaultValues = new Dictionary<string, string>();
        #endregion

        /// <summary>
        /// Values are stored as text in the same form the getters parse, for example "False" for
        /// bool.Parse and "115200" for int.Parse.
        /// </summary>
        static ClientSettings()
        {
            DefaultValues.Add("IsEnableWinPrinter", "False");
            DefaultValues.Add("IsEnableThermoPrinter", "False");
            DefaultValues.Add("DefaultWinPrinter", string.Empty);
            DefaultValues.Add("DefaultThermoPrinter", string.Empty);
            DefaultValues.Add("LoginWindowShow", "True");
            DefaultValues.Add("EnterMode", "0");
            DefaultValues.Add("QueueSendingMode", "0");
            DefaultValues.Add("QueueSendingTimeout", "1");
            DefaultValues.Add("IsFiscal", "False");
            DefaultValues.Add("IsUpdatePaymentFromField", "False");
            DefaultValues.Add("IsShowConfirmPaymentWindow", "False");
            DefaultValues.Add("IsEnableTimeoutPayment", "False");
            DefaultValues.Add("PaymentSendingTimeout", "1");
            DefaultValues.Add("UpdateMode", "0");
            DefaultValues.Add("PrinterBaudRate", "115200");
            DefaultValues.Add("UseFiscalServer", "False");            
            DefaultValues.Add("IsUsdCurrencyDownload", "False");
            DefaultValues.Add("PaymentsFiscalSection", "1");
            DefaultValues.Add("ProductsFiscalSection", "0");
            DefaultValues.Add("UseBdpn", "False");
            DefaultValues.Add("CheckConnection", "False");
            DefaultValues.Add("LoadBanProviders", "False");
            DefaultValues.Add("IsFiscalOnline54", "False");
            DefaultValues.Add("TaxMode", "-1");
            DefaultValues.Add("AgentType", "-1");
            DefaultValues.Add("NdsRate", "6");
            DefaultValues.Add("FiscalOnlinePort54", "");            
        }

        #region Поля
        /// <summary>
        /// Resolved once when the type is initialised, so a later change of the working directory
        /// does not move the file.
        /// </summary>
        private static readonly string PATH = Environment.CurrentDirectory + @"\config\settings.xml";

        /// <summary>
        /// Rebuilt from the file on every getter call; entries hold raw text, and Find returns the
        /// first one when a name appears more than once.
        /// </summary>
        public List<OneSetting> AllInFile = new List<OneSetting>();
        #endregion

        #region Свойства
        #region Общие настройки
        /// <summary>
        /// Pattern shared by all the properties below: read, look up, parse; when absent, write the
        /// default; on any exception return false, 0 or an empty string depending on the type.
        /// </summary>
        public bool IsEnableWinPrinter
        {
            get
            {
                try
                {
                    // Re-reading on every access means edits made to the file by other code are
                    // seen at once, at the cost of one file parse per property read.
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsEnableWinPrinter");
                    if (os != null)
                        return bool.Parse(os.Value);
                    // First read with no element: the default "False" is appended to the file and
                    // parsed to false.
                    return bool.Parse(CreateIfNotExists("IsEnableWinPrinter"));
                }
                catch
                {
                    return false;
                }
            }
            // Setters write value.ToString(), so a bool is stored as "True" or "False", which
            // bool.Parse accepts when read back.
            set
            {
                try
                {
                    // A failed write is dropped by the empty catch; the caller gets no sign of it.
                    UpdateOrCreateValue("IsEnableWinPrinter", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "False"; unparsable text in the file also reads as false through the catch.
        /// </summary>
        public bool IsEnableThermoPrinter
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsEnableThermoPrinter");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsEnableThermoPrinter"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableThermoPrinter", value);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the raw text with no parsing, so the only failure path is a file error, which
        /// yields an empty string.
        /// </summary>
        public string DefaultWinPrinter
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "DefaultWinPrinter");
                    if (os != null)
                        return os.Value;
                    return CreateIfNotExists("DefaultWinPrinter");
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                try
                {
                    // This read only refreshes AllInFile; UpdateOrCreateValue loads the file again
                    // on its own, so the write does not depend on it.
                    ReadXml();
                    UpdateOrCreateValue("DefaultWinPrinter", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// The default text is empty, which byte.Parse rejects: on first read the empty element is
        /// written to the file and then the catch returns 0. A stored number above 255 also reads
        /// as 0.
        /// </summary>
        public byte DefaultThermoPrinter
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "DefaultThermoPrinter");
                    if (os != null)
                        return byte.Parse(os.Value);
                    return byte.Parse(CreateIfNotExists("DefaultThermoPrinter"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("DefaultThermoPrinter", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// No DefaultValues entry exists for this name, so while the element is absent the getter
        /// returns an empty string and writes nothing; the setter's append is the only way the
        /// element gets created.
        /// </summary>
        public string DefaultThermoPrinterPort
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "DefaultThermoPrinterPort");
                    if (os != null)
                        return os.Value;
                    return CreateIfNotExists("DefaultThermoPrinterPort");
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                try
                {
                    ReadXml();
                    UpdateOrCreateValue("DefaultThermoPrinterPort", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// The only bool whose default is true: a file without this element reads as true and gets
        /// "True" written.
        /// </summary>
        public bool LoginWindowShow
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "LoginWindowShow");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("LoginWindowShow"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("LoginWindowShow", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "0"; the value is a single byte, so text outside 0 to 255 reads as 0.
        /// </summary>
        public byte EnterMode
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "EnterMode");
                    if (os != null)
                        return byte.Parse(os.Value);
                    return byte.Parse(CreateIfNotExists("EnterMode"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("EnterMode", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "0"; same byte range rules as EnterMode.
        /// </summary>
        public byte QueueSendingMode
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "QueueSendingMode");
                    if (os != null)
                        return byte.Parse(os.Value);
                    return byte.Parse(CreateIfNotExists("QueueSendingMode"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("QueueSendingMode", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "1". Being unsigned, a negative value in the file fails uint.Parse and reads as
        /// 0, which is also what any file error gives.
        /// </summary>
        public uint QueueSendingTimeout
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "QueueSendingTimeout");
                    if (os != null)
                        return uint.Parse(os.Value);
                    return uint.Parse(CreateIfNotExists("QueueSendingTimeout"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("QueueSendingTimeout", value);
                }
                catch
                { ; }
            }
        }

        public bool IsFiscal
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsFiscal");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsFiscal"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsFiscal", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Absent from DefaultValues, so a missing element reads as 0 without being written, until
        /// the setter adds it.
        /// </summary>
        public byte PaymentSendMode
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "PaymentSendMode");
                    if (os != null)
                        return byte.Parse(os.Value);
                    return byte.Parse(CreateIfNotExists("PaymentSendMode"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("PaymentSendMode", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Absent from DefaultValues, unlike IsShowConfirmPaymentWindow below; a missing element
        /// reads as false and is only created by the setter.
        /// </summary>
        public bool IsShowPaymetWindowOnStart
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsShowPaymetWindowOnStart");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsShowPaymetWindowOnStart"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsShowPaymetWindowOnStart", value);
                }
                catch
                { ; }
            }
        }

        public bool IsUpdatePaymentFromField
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsUpdatePaymentFromField");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsUpdatePaymentFromField"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsUpdatePaymentFromField", value);
                }
                catch
                { ; }
            }
        }

        public bool IsShowConfirmPaymentWindow
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsShowConfirmPaymentWindow");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsShowConfirmPaymentWindow"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsShowConfirmPaymentWindow", value);
                }
                catch
                { ; }
            }
        }

        public bool IsEnableTimeoutPayment
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsEnableTimeoutPayment");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsEnableTimeoutPayment"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsEnableTimeoutPayment", value);
                }
                catch
                { ; }
            }
        }

        public bool IsUsdCurrencyDownload
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsUsdCurrencyDownload");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsUsdCurrencyDownload"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsUsdCurrencyDownload", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "1"; parsed as uint like QueueSendingTimeout, with the same 0 result for
        /// negative or unreadable text.
        /// </summary>
        public uint PaymentSendingTimeout
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "PaymentSendingTimeout");
                    if (os != null)
                        return uint.Parse(os.Value);
                    return uint.Parse(CreateIfNotExists("PaymentSendingTimeout"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("PaymentSendingTimeout", value);
                }
                catch
                { ; }
            }
        }

        public byte UpdateMode
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "UpdateMode");
                    if (os != null)
                        return byte.Parse(os.Value);
                    return byte.Parse(CreateIfNotExists("UpdateMode"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("UpdateMode", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// A missing element gives 115200 and writes it; a present but unparsable value gives 0
        /// instead, so the two fallbacks differ.
        /// </summary>
        public int PrinterBaudRate
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "PrinterBaudRate");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("PrinterBaudRate"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("PrinterBaudRate", value);
                }
                catch
                { ; }
            }
        }

        public bool UseFiscalServer
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "UseFiscalServer");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("UseFiscalServer"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("UseFiscalServer", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "1", while ProductsFiscalSection below defaults to "0".
        /// </summary>
        public int PaymentsFiscalSection
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "PaymentsFiscalSection");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("PaymentsFiscalSection"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("PaymentsFiscalSection", value);
                }
                catch
                { ; }
            }
        }

        public int ProductsFiscalSection
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "ProductsFiscalSection");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("ProductsFiscalSection"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("ProductsFiscalSection", value);
                }
                catch
                { ; }
            }
        }

        public bool UseBdpn
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "UseBdpn");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("UseBdpn"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("UseBdpn", value);
                }
                catch
                { ; }
            }
        }

        public bool CheckConnection
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "CheckConnection");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("CheckConnection"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("CheckConnection", value);
                }
                catch
                { ; }
            }
        }

        public bool LoadBanProviders
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "LoadBanProviders");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("LoadBanProviders"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("LoadBanProviders", value);
                }
                catch
                { ; }
            }
        }


        #region ТОрг-54
        public bool IsFiscalOnline54
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "IsFiscalOnline54");
                    if (os != null)
                        return bool.Parse(os.Value);
                    return bool.Parse(CreateIfNotExists("IsFiscalOnline54"));
                }
                catch
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("IsFiscalOnline54", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "-1" when the element is missing, but 0 on a parse or file error, so -1 and 0
        /// arrive by different routes.
        /// </summary>
        public int TaxMode
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "TaxMode");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("TaxMode"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("TaxMode", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Same split as TaxMode: -1 from DefaultValues, 0 from the catch.
        /// </summary>
        public int AgentType
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "AgentType");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("AgentType"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("AgentType", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default "6" when missing; 0 on any error.
        /// </summary>
        public int NdsRate
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "NdsRate");
                    if (os != null)
                        return int.Parse(os.Value);
                    return int.Parse(CreateIfNotExists("NdsRate"));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    UpdateOrCreateValue("NdsRate", value);
                }
                catch
                { ; }
            }
        }

        /// <summary>
        /// Default is an empty string, returned as text with no parsing; the setter re-reads the
        /// file first, as DefaultWinPrinter's does.
        /// </summary>
        public string FiscalOnlinePort54
        {
            get
            {
                try
                {
                    ReadXml();
                    OneSetting os = AllInFile.Find(x => x.Name == "FiscalOnlinePort54");
                    if (os != null)
                        return os.Value;
                    return CreateIfNotExists("FiscalOnlinePort54");
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                try
                {
                    ReadXml();
                    UpdateOrCreateValue("FiscalOnlinePort54", value);
                }
                catch
                { ; }
            }
        }
        #endregion

        #endregion
        #endregion
        #region Методы
        /// <summary>
        /// Meant for names the caller has just failed to find: it does not look for an existing
        /// element, so calling it when one exists adds a duplicate, and reads keep using the first.
        /// </summary>
        private string CreateIfNotExists(string name)
        {
            CreateXml();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external resources such as a DTD referenced by the file are
            // not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(PATH);
            XmlNode node = xmlDoc.CreateElement(name);
            // Throws KeyNotFoundException for a name without a default, before anything is saved.
            node.InnerText = DefaultValues[name];
            // If the file has no root element nothing is appended, yet the file is still saved and
            // the default still returned.
            if (xmlDoc.DocumentElement != null) xmlDoc.DocumentElement.AppendChild(node);
            xmlDoc.Save(PATH);
            return DefaultValues[name];
        }

        /// <summary>
        /// Same append as the one-argument overload but with a caller-supplied value, so it needs
        /// no DefaultValues entry.
        /// </summary>
        private void CreateIfNotExists(string name, string value)
        {
            CreateXml();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(PATH);
            XmlNode node = xmlDoc.CreateElement(name);
            node.InnerText = value;
            if (xmlDoc.DocumentElement != null) xmlDoc.DocumentElement.AppendChild(node);
            xmlDoc.Save(PATH);
        }

        /// <summary>
        /// The properties pass bool, byte, uint, int or string, and the value is stored as whatever
        /// value.ToString() returns for it.
        /// </summary>
        private void UpdateOrCreateValue(string name, object value)
        {
            CreateXml();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(PATH);
            // GetElementsByTagName searches the whole document, not only direct children of the
            // root, and only the first match is updated.
            XmlNodeList list = xmlDoc.GetElementsByTagName(name);
            if (list.Count != 0) list[0].InnerText = value.ToString();
            else
            {
                // Returns without the Save below because the overload loads and saves the file
                // itself.
                CreateIfNotExists(name, value.ToString());
                return;
            }
            xmlDoc.Save(PATH);
        }

        /// <summary>
        /// Считывает xml-файл.
        /// </summary>
        private void ReadXml()
        {
            CreateXml();
            // Cleared first so entries from an earlier read do not stay mixed with the new ones.
            AllInFile.Clear();
            XmlReader xmlReader = XmlReader.Create(PATH);
            while (xmlReader.Read())
            {
                // Every element except one named Settings is recorded, including any nested deeper
                // than the root's children.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name != "Settings")
                {
                    string next = xmlReader.Name;
                    string value = string.Empty;
                    // The value is taken from the node read right after the start tag, which for
                    // <Name>text</Name> is the text node.
                    if (xmlReader.Read())
                        value = xmlReader.Value;
                    AllInFile.Add(new OneSetting(next, value));
                }
            }
            xmlReader.Close();
        }

        /// <summary>
        /// Создаёт xml файл, если не существует.
        /// </summary>
        private void CreateXml()
        {
            // Only creates a file; an existing file is left as is, even if it has no Settings
            // root.
            if (!File.Exists(PATH))
            {
                // Throws if the config directory does not exist; the property catch blocks then
                // return their fallback values.
                XmlWriter xmlWriter = XmlWriter.Create(PATH);
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("Settings");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();
            }
        }
        #endregion
    }
}

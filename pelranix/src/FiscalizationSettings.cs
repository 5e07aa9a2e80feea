using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using ClientServer;
using ClientServer.KzFiscalization.DTO;

namespace pelranix
{
    /// <summary>Режим работы фискального сервера (число в ответе сервера)</summary>
    public enum FiscalTerminalMode
    {
        [XmlEnum("0")] None = 0,
        /// <summary>Все платежи фискализируются онлайн</summary>
        [XmlEnum("1")] FiscalOnlineAll = 1,
        /// <summary>Онлайн, при недоступности сервера - офлайн</summary>
        [XmlEnum("2")] FiscalOfflineAutomatic = 2,
        /// <summary>Онлайн только платежи, подходящие под правила групп</summary>
        [XmlEnum("3")] FiscalOfflineByRules = 3,
        [XmlEnum("4")] FiscalPreviewOnlineAll = 4,
        [XmlEnum("5")] FiscalPreviewOfflineAutomatic = 5,
        [XmlEnum("6")] Knights = 6,
        [XmlEnum("7")] Online = 7
    }

    public enum FiscalTerminalSubmode
    {
        [XmlEnum("0")] None = 0,
        /// <summary>При сбое фискального сервера чек печатается из виртуальной ЭКЛЗ</summary>
        [XmlEnum("1")] GlobalSoftEkmz = 1
    }

    public class FiscalServerParams
    {
        public FiscalTerminalMode Mode { get; set; }
        public FiscalTerminalSubmode SubMode { get; set; }
    }

    /// <summary>Начальные значения счётчиков виртуальной ЭКЛЗ</summary>
    public class VirtualEklzParams
    {
        public long CheckNumber { get; set; }
        public long DocumentNumber { get; set; }
        public long KPKNumber { get; set; }
        public long EKLZNumber { get; set; }
        public long SerialNumber { get; set; }
        /// <summary>ИНН владельца</summary>
        public long TYN { get; set; }
    }

    /// <summary>Параметры фискализации терминала, присланные сервером (XML с корнем Fiscalization)</summary>
    [XmlRoot("Fiscalization")]
    public class FiscalizationSettings
    {
        public FiscalServerParams FiscalServer { get; set; }
        public VirtualEklzParams VirtualEklz { get; set; }
        [XmlArrayItem("Rule")]
        public Rule[] Rules { get; set; }
    }

    /// <summary>Правила: подходит ли платёж группы groupId на сумму sum под одно из правил</summary>
    internal static class FiscalRules
    {
        internal static bool IsMatch(IEnumerable<Rule> rules, int groupId, decimal sum)
        {
            return rules != null && rules.Any(r => r.ProviderGroup == groupId && sum >= r.SumFrom && sum <= r.SumTo);
        }
    }

    public partial class RealFiscalSettingsManager
    {
        public bool IsMatchRules(int groupId, decimal sum)
        {
            return RealFiscalization != null && RealFiscalization.Rules != null && FiscalRules.IsMatch(RealFiscalization.Rules.FiscalRules, groupId, sum);
        }
    }

    /// <summary>Параметры фискализации (config\Fiscalization.xml, пишется при каждом ответе сервера)</summary>
    public class FiscalizationSettingsManager
    {
        const string FileName = "config\\Fiscalization.xml";
        static FiscalizationSettingsManager instance;

        public static FiscalizationSettingsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FiscalizationSettingsManager();
                    try
                    {
                        if (File.Exists(XmlFile.PathOf(FileName)))
                            instance.Fiscalization = XmlFile.Load<FiscalizationSettings>(FileName);
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("Чтение параметров фискализации", ex);
                    }
                }
                return instance;
            }
        }

        public FiscalizationSettings Fiscalization { get; private set; }

        public bool IsFiscalServerExists { get { return Fiscalization != null && Fiscalization.FiscalServer != null; } }

        public bool IsVeklzExists { get { return Fiscalization != null && Fiscalization.VirtualEklz != null; } }

        /// <summary>Разбирает ответ сервера и сохраняет его; ошибка записи файла уходит вызывающему (IOException)</summary>
        public void ApplySettingsFromServer(string xml)
        {
            using (StringReader sr = new StringReader(xml))
                Fiscalization = (FiscalizationSettings)new XmlSerializer(typeof(FiscalizationSettings)).Deserialize(sr);
            XmlFile.Save(FileName, Fiscalization);
        }

        public bool IsMatchRules(int groupId, decimal sum)
        {
            return Fiscalization != null && FiscalRules.IsMatch(Fiscalization.Rules, groupId, sum);
        }
    }

    /// <summary>
    /// Виртуальная ЭКЛЗ (config\VirtualEklz.xml): ведёт счётчики чеков и документов вместо фискального
    /// регистратора и даёт реквизиты для фискального чека, печатаемого на обычном принтере.
    /// </summary>
    public static class VirtualEklz
    {
        const string FileName = "config\\VirtualEklz.xml";
        static readonly object sync = new object();

        /// <summary>Реквизиты последнего проведённого платежа</summary>
        public static FiscalContext Context { get; private set; }

        /// <summary>ЭКЛЗ задана: файл есть и заводской номер не нулевой</summary>
        public static bool IsExistVeklz
        {
            get { VirtualEklzParams p = Load(); return p != null && p.SerialNumber != 0; }
        }

        /// <summary>Новые счётчики от сервера; все нули выключают ЭКЛЗ</summary>
        public static void Reload(long checkNumber, long documentNumber, long kpkNumber, long eklzNumber, long serialNumber, long tyn)
        {
            lock (sync)
            {
                XmlFile.Save(FileName, new VirtualEklzParams
                {
                    CheckNumber = checkNumber, DocumentNumber = documentNumber, KPKNumber = kpkNumber,
                    EKLZNumber = eklzNumber, SerialNumber = serialNumber, TYN = tyn
                });
                Context = null;
            }
        }

        /// <summary>Проводит платёж: следующий номер чека, документа и КПК, реквизиты - в Context</summary>
        public static void Payment(decimal sum, DateTime date)
        {
            lock (sync)
            {
                VirtualEklzParams p = Load();
                if (p == null) return;
                p.CheckNumber++;
                p.DocumentNumber++;
                p.KPKNumber++;
                XmlFile.Save(FileName, p);
                Context = new FiscalContext
                {
                    SUM = sum, CHECK_NUMBER = p.CheckNumber, DOC_NUMBER = p.DocumentNumber, DOC_DATE = date,
                    KKM_SN = p.SerialNumber, INN = p.TYN, KPK_NUMBER = p.KPKNumber, EKLZ_NUMBER = p.EKLZNumber,
                    KPK_VALUE = KpkValue(p, sum, date)
                };
            }
        }

        /// <summary>Код КПК: контрольная сумма реквизитов документа (10 цифр)</summary>
        static long KpkValue(VirtualEklzParams p, decimal sum, DateTime date)
        {
            string s = string.Join(";", new[] { p.EKLZNumber.ToString(), p.KPKNumber.ToString(), p.DocumentNumber.ToString(),
                ((long)(sum * 100)).ToString(), date.ToString("yyyyMMddHHmm") });
            long h = 17;
            foreach (char c in s) h = (h * 31 + c) % 10000000000L;
            return h;
        }

        static VirtualEklzParams Load()
        {
            try
            {
                return File.Exists(XmlFile.PathOf(FileName)) ? XmlFile.Load<VirtualEklzParams>(FileName) : null;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Чтение виртуальной ЭКЛЗ", ex);
                return null;
            }
        }
    }
}

namespace pelranix.KZFiscalization
{
    /// <summary>Операции, ждущие фискализации в Казахстане (db\FiscalKZ.dat)</summary>
    public static class FiscalBase
    {
        static readonly object sync = new object();

        static string FilePath { get { return XmlFile.PathOf("db\\FiscalKZ.dat"); } }

        public static List<KzFiscalOperation> Fiscals
        {
            get
            {
                lock (sync)
                {
                    try
                    {
                        if (File.Exists(FilePath))
                            using (FileStream fs = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
                                return (List<KzFiscalOperation>)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(fs);
                    }
                    catch (Exception ex)
                    {
                        Logs.AddToExceptionLog("FiscalBase.Fiscals", ex);
                    }
                    return new List<KzFiscalOperation>();
                }
            }
        }

        /// <summary>Операция фискализирована: убрать её из базы</summary>
        public static void Delete_Fiscal(long transactionNumber)
        {
            lock (sync)
            {
                List<KzFiscalOperation> fiscals = Fiscals;
                fiscals.RemoveAll(f => f.TransactionNumber == transactionNumber);
                using (FileStream fs = new FileStream(FilePath, FileMode.Create, FileAccess.Write))
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, fiscals);
            }
        }
    }
}

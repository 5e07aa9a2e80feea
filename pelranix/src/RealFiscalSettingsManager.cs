using System.IO;

namespace pelranix
{
    /// <summary>Правило реальной фискализации: группа провайдеров и диапазон сумм</summary>
    public class Rule
    {
        public int ProviderGroup;
        public decimal SumFrom;
        public decimal SumTo;

        public override string ToString()
        {
            return string.Format("Группа {0}: от {1} до {2}", ProviderGroup, SumFrom, SumTo);
        }
    }

    public class Rules
    {
        public Rule[] FiscalRules;
    }

    public class RealFiscalization
    {
        public Rules Rules;
    }

    /// <summary>Настройки реальной фискализации (config\RealFiscalization.xml)</summary>
    public partial class RealFiscalSettingsManager
    {
        const string FileName = "config\\RealFiscalization.xml";

        static RealFiscalSettingsManager instance;

        public static bool IsExistsSettingsFile
        {
            get { return File.Exists(XmlFile.PathOf(FileName)); }
        }

        public static RealFiscalSettingsManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new RealFiscalSettingsManager { RealFiscalization = IsExistsSettingsFile ? XmlFile.Load<RealFiscalization>(FileName) : null };
                return instance;
            }
        }

        public RealFiscalization RealFiscalization { get; private set; }

        public void Save(Rule[] rules)
        {
            RealFiscalization = new RealFiscalization { Rules = new Rules { FiscalRules = rules } };
            XmlFile.Save(FileName, RealFiscalization);
        }
    }
}

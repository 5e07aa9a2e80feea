using System.IO;

namespace pelranix.Settings
{
    /// <summary>Разрешённые к приёму номиналы купюр</summary>
    public class ValidatorSettings
    {
        public bool Nominal1 { get; set; }
        public bool Nominal2 { get; set; }
        public bool Nominal3 { get; set; }
        public bool Nominal4 { get; set; }
        public bool Nominal5 { get; set; }
        public bool Nominal6 { get; set; }
        public bool Nominal8 { get; set; }
        public bool Nominal9 { get; set; }
    }

    /// <summary>Хранение настроек валидатора (config\ValidatorSettings.xml)</summary>
    public class ValidatorSettingsManager
    {
        const string FileName = "config\\ValidatorSettings.xml";

        /// <summary>Сохранённые настройки; пока их нет - все номиналы выключены</summary>
        public ValidatorSettings Instance
        {
            get { return File.Exists(XmlFile.PathOf(FileName)) ? XmlFile.Load<ValidatorSettings>(FileName) : new ValidatorSettings(); }
        }

        public void Serialize(ValidatorSettings settings)
        {
            XmlFile.Save(FileName, settings);
        }
    }
}

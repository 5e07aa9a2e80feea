using System.IO;

namespace pelranix
{
    /// <summary>Настройки подключения к интернету (config\InternetSettings.xml)</summary>
    public class ModemSettings
    {
        const string FileName = "config\\InternetSettings.xml";

        public string APNString;
        public string ComPort;
        public string CurrentConnectionName;
        public string NumberToDial;
        public bool Is_local;

        public static bool IsExistsFile()
        {
            return File.Exists(XmlFile.PathOf(FileName));
        }

        public static ModemSettings Load()
        {
            return XmlFile.Load<ModemSettings>(FileName);
        }

        public static void Save(ModemSettings settings)
        {
            XmlFile.Save(FileName, settings);
        }
    }
}

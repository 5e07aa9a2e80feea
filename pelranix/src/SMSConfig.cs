using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace pelranix
{
    /// <summary>Настройки SMS-оповещений (config\SMSConfig.dat)</summary>
    [Serializable]
    public class SMSConfig
    {
        const string FileName = "config\\SMSConfig.dat";

        public Dictionary<string, bool> EventsDictionary = new Dictionary<string, bool>
        {
            { "TerminalStop", false }, { "TerminalResume", false }, { "ValidatorError", false }, { "ValidatorResume", false },
            { "PrinterError", false }, { "PrinterResume", false }, { "ConnectionError", false }, { "ConnectionResume", false }
        };
        public string[] NumbersToDial = new string[0];
        public uint TimeToResponce;

        public static bool IsExistsFile()
        {
            return System.IO.File.Exists(XmlFile.PathOf(FileName));
        }

        public static SMSConfig Load()
        {
            using (FileStream fs = new FileStream(XmlFile.PathOf(FileName), FileMode.Open, FileAccess.Read))
                return (SMSConfig)new BinaryFormatter().Deserialize(fs);
        }

        public static void Save(SMSConfig config)
        {
            using (FileStream fs = new FileStream(XmlFile.PathOf(FileName), FileMode.Create, FileAccess.Write))
                new BinaryFormatter().Serialize(fs, config);
        }
    }
}

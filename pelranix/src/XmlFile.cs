using System;
using System.IO;
using System.Xml.Serialization;

namespace pelranix
{
    /// <summary>Чтение и запись файлов настроек в XML (каталог программы)</summary>
    internal static class XmlFile
    {
        internal static string PathOf(string relative)
        {
            return Environment.CurrentDirectory + "\\" + relative;
        }

        internal static T Load<T>(string relative) where T : class
        {
            using (StreamReader sr = new StreamReader(PathOf(relative)))
                return (T)new XmlSerializer(typeof(T)).Deserialize(sr);
        }

        internal static void Save<T>(string relative, T value)
        {
            using (StreamWriter sw = new StreamWriter(PathOf(relative)))
                new XmlSerializer(typeof(T)).Serialize(sw, value);
        }
    }
}

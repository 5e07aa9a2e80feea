/*
 * Reads and writes a list of strings as XML in config\banproviders.xml under the process's current
 * directory, using XmlSerializer for List<string>. Load and Save are independent static calls that
 * share only the file path. Save overwrites the whole file. Each method closes its reader or
 * writer in a finally block, even when serialization throws.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace WinClient.Core
{
    public class BanProvidersManager
    {
        public static List<string> Load()
        {
            TextReader reader = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                reader = new StreamReader(Environment.CurrentDirectory + "\\config\\banproviders.xml");
                return (List<string>)serializer.Deserialize(reader);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        public static void Save(List<string> banproviders)
        {
            TextWriter writer = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                writer = new StreamWriter(Environment.CurrentDirectory + "\\config\\banproviders.xml");
                serializer.Serialize(writer, banproviders);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }           
        }
    }
}

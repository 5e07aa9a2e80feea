using System;
using System.IO;
using System.Runtime.Serialization;
using ClientServer;

namespace UpdateSystem
{
    /// <summary>
    /// Сохраненные настройки FTP-сервера обновления (config\UpdateConfiguration.xml).
    /// </summary>
    public class Configuration
    {
        private readonly string path = Path.Combine(Environment.CurrentDirectory, "config\\UpdateConfiguration.xml");

        /// <summary>
        /// Настройки из файла или null, если файла нет.
        /// </summary>
        public SignatureConfiguration GetConfiguration()
        {
            if (!System.IO.File.Exists(path))
                return null;
            using (FileStream fs = System.IO.File.OpenRead(path))
                return (SignatureConfiguration)new DataContractSerializer(typeof(SignatureConfiguration)).ReadObject(fs);
        }
    }
}

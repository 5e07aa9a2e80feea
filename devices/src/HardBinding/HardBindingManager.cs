/*
 * Keeps one binding model in static state and stores it with BinaryFormatter in config\HDB.dat
 * under the process's current directory. The static constructor loads that file on first use of
 * the class. If the file is missing or unreadable, Model stays null and IsReady stays false, and
 * no error is reported. Serialize writes a new model, then updates both properties and wraps any
 * failure in DeviceBindExeption. Reading goes through a binder that rejects types outside a fixed
 * set of assemblies and name prefixes.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

namespace devices.HardBinding
{
    public static class HardBindingManager
    {
        private static readonly string PATH;

        static HardBindingManager()
        {
            // The path is fixed from CurrentDirectory at the moment the class is first touched; a
            // later change of directory does not move it.
            PATH = System.Environment.CurrentDirectory + "\\config\\HDB.dat";
            // Runs once per process. Load errors are swallowed, so the only sign of failure is
            // Model being null.
            Deserialize();
        }

        /// <summary>
        /// Модель
        /// </summary>
        public static HardBindingModel Model { get; private set; }

        /// <summary>
        /// Конфигуратор готов к работе
        /// </summary>
        public static bool IsReady { get; set; }

        public static void Serialize(HardBindingModel model)
        {
            // Model and IsReady change only after a successful write.
            BinaryFormatter bf = null;
            FileStream fs = null;
            try
            {
                bf = new BinaryFormatter();
                // FileMode.Create overwrites an existing file. A missing config folder throws, and
                // the error is passed to the caller.
                fs = new FileStream(PATH, FileMode.Create, FileAccess.Write);
                bf.Serialize(fs, model);
                Model = model;
                IsReady = true;
            }
            catch(Exception e)
            {
                // Only the message is passed on; the inner exception is not attached.
                throw new DeviceBindExeption(e.Message);
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        private static void Deserialize()
        {
            BinaryFormatter bf = null;
            FileStream fs = null;
            try
            {
                bf = new BinaryFormatter();
                bf.Binder = new HardBindingBinder();
                fs = new FileStream(PATH, FileMode.Open, FileAccess.Read);
                // If the file holds another root type, the cast throws and is swallowed like a
                // missing file, so Model is left unassigned.
                Model = (HardBindingModel)bf.Deserialize(fs);
                IsReady = true;
            }
            catch(Exception)
            {

            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// Допускает при чтении только типы программы и типы настроек порта
        /// </summary>
        private sealed class HardBindingBinder : SerializationBinder
        {
            private static readonly string[] AllowedAssemblies = { "devices", "ClientServer", "Cashregisters", "pelranix" };

            private static readonly string[] AllowedTypePrefixes = { "System.Text.", "System.IO.Ports.", "System.Collections.Generic.", "System.Nullable`1" };

            /// <summary>
            /// Returning null lets the formatter resolve the type in its usual way. Throwing aborts
            /// the whole Deserialize call, which the caller swallows.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the simple name before the first comma is compared, so version and key
                // details are ignored; for example, "devices, Version=..." gives "devices".
                string name = assemblyName == null ? string.Empty : assemblyName.Split(',')[0].Trim();
                if (AllowedAssemblies.Contains(name))
                    return null;
                // Types from other assemblies pass only when their full name starts with one of
                // these prefixes, compared ordinally.
                foreach (string prefix in AllowedTypePrefixes)
                {
                    if (typeName != null && typeName.StartsWith(prefix, StringComparison.Ordinal))
                        return null;
                }
                throw new SerializationException("Type is not allowed: " + typeName);
            }
        }
    }
}

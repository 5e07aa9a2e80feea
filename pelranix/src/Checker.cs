using System;
using System.IO;

namespace pelranix
{
    /// <summary>Проверки рабочего каталога при запуске программы</summary>
    public static class Checker
    {
        /// <summary>Каталоги, в которые программа пишет данные</summary>
        static readonly string[] Directories = { "config", "backups", "db", "Logs", "Update" };

        public static void Check_Directories()
        {
            foreach (string dir in Directories)
            {
                string path = XmlFile.PathOf(dir);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                    Logs.AddMessageToLog("Создан каталог " + dir);
                }
            }
        }

        /// <summary>Удаляет прошивки валидатора (*.ssf), оставшиеся во временном каталоге от прошлых загрузок</summary>
        public static void Delete_OldFirmwares()
        {
            foreach (string file in Directory.GetFiles(Path.GetTempPath(), "*.ssf"))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("Checker.Delete_OldFirmwares", ex);
                }
            }
        }
    }
}

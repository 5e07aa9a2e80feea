using System;
using System.IO;
using Ionic.Zip;

namespace UpdateSystem
{
    /// <summary>
    /// Проверка, распаковка и упаковка zip-архивов.
    /// </summary>
    public static class ZipWrapper
    {
        public static bool CheckZip(string zip)
        {
            try
            {
                return ZipFile.CheckZip(zip);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Распаковать архив в его же папку.
        /// </summary>
        public static bool Extract(string zip)
        {
            return Extract(zip, string.Empty);
        }

        /// <summary>
        /// Распаковать архив в targetDir (пустая строка - папка архива).
        /// </summary>
        public static bool Extract(string zip, string targetDir)
        {
            try
            {
                if (string.IsNullOrEmpty(targetDir))
                    targetDir = Path.GetDirectoryName(Path.GetFullPath(zip));
                using (ZipFile file = ZipFile.Read(zip))
                    file.ExtractAll(targetDir, ExtractExistingFileAction.OverwriteSilently);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Упаковать папку в архив рядом с ней: dir + ".zip".
        /// </summary>
        public static bool DirectoryCompress(string dir)
        {
            try
            {
                dir = dir.TrimEnd('\\', '/');
                using (ZipFile file = new ZipFile())
                {
                    file.AddDirectory(dir);
                    file.Save(dir + ".zip");
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}

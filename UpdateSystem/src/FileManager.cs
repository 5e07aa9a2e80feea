/*
 * Builds and applies file manifests for update folders. TreeDirectory walks a folder recursively
 * and records each file's relative name, length and CRC32 hex text. CreateUpdateFile writes such a
 * list to XML, and ParseXMLFile reads it back. DeleteFiles, CopyFiles and ClearDirectory then act
 * on folders, and CopyFiles gets its file names by calling TreeDirectory on its source. Most
 * methods report failure by returning false, while TreeDirectory lets errors from opening or
 * checksumming files reach the caller.
 */
using System;
using System.IO;
using System.Xml;

namespace UpdateSystem
{
    public static class FileManager
    {
        // представляет из себя обход всех файлов в директории 
        // с получением длины файла и кс32 и записи всего в list
        public static System.Collections.Generic.List<File> TreeDirectory(string currentDirectory)
        {
            return FileManager.TreeDirectory(new DirectoryInfo(currentDirectory));
        }

        public static System.Collections.Generic.List<File> TreeDirectory(DirectoryInfo currentDirectory)
        {
            return FileManager.TreeDirectory(currentDirectory, string.Empty);
        }

        /// <summary>
        /// The path argument is the relative prefix built up by recursion, with "/" as the
        /// separator. A root holding a.txt and bin\x.dll yields the names "a.txt" and "bin/x.dll".
        /// </summary>
        public static System.Collections.Generic.List<File> TreeDirectory(DirectoryInfo currentDirectory, string path)
        {
            FileInfo[] files = null;
            DirectoryInfo[] subDirs = null;
            System.Collections.Generic.List<File> list = new System.Collections.Generic.List<File>();
            string temp = (path != string.Empty ? path + "/" : string.Empty);

            // Any error while reading files is passed on to the caller, so a partial result is
            // never returned.
            try
            {
                try
                {
                    files = currentDirectory.GetFiles("*.*");
                    subDirs = currentDirectory.GetDirectories();
                }
                catch (UnauthorizedAccessException)
                {
                    // Нужно ловить эту ошибку для системной папки "System Volume Information"
                }
                catch (DirectoryNotFoundException)
                {
                    // Директория не существует - создаем ее.
                    Directory.CreateDirectory(currentDirectory.FullName);
                }


                // When GetFiles throws, both arrays stay null and this folder adds no entries.
                // When only GetDirectories throws, its files are still listed but no subfolder is
                // walked.
                if (files != null)
                {
                    foreach (FileInfo fi in files)
                    {
                        //игнорируем файл thumbs.db
                        if (fi.FullName.Contains("Thumbs.db") || fi.FullName.Contains("thumbs.db"))
                            continue;

                        FileStream fs = fi.OpenRead();
                        // The CRC text is lowercase hexadecimal without leading zeros, so a
                        // checksum of 0x00ABCDEF becomes "abcdef". Manifests compared with these
                        // entries must use the same form.
                        list.Add(new File(temp + fi.Name, fi.Length, Convert.ToString((long)CRC32.Calculate(fs), 16)));
                        fs.Close();
                    }
                }

                if (subDirs != null)
                {
                    foreach (DirectoryInfo di in subDirs)
                    {
                        list.AddRange(FileManager.TreeDirectory(di, temp + di.Name));
                    }
                }
            }
            catch
            {
                throw;
            }

            return list;
        }

        // представляет из себя сериалиализацию list в xml
        public static bool CreateUpdateFile(string fileName, System.Collections.Generic.List<File> filesList)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlElement root = xmlDoc.CreateElement("update");

                XmlAttribute attr = xmlDoc.CreateAttribute("version");

                attr.Value = "old";

                root.Attributes.Append(attr);

                XmlElement files = xmlDoc.CreateElement("files");

                foreach (File file in filesList)
                {
                    XmlElement eFile = xmlDoc.CreateElement("file");

                    attr = xmlDoc.CreateAttribute("crc32");
                    attr.Value = file.CRC32;
                    eFile.Attributes.Append(attr);

                    attr = xmlDoc.CreateAttribute("length");
                    attr.Value = file.Length.ToString();
                    eFile.Attributes.Append(attr);

                    eFile.InnerText = file.Name;

                    files.AppendChild(eFile);
                }

                root.AppendChild(files);
                xmlDoc.AppendChild(root);
                xmlDoc.Save(fileName);
            }
            catch
            {
                return false;
            }

            return true;
        }

        // представляет из себя преобразование файла xml в list
        public static System.Collections.Generic.List<File> ParseXMLFile(string fileName)
        {
            System.Collections.Generic.List<File> filesList = new System.Collections.Generic.List<File>();

            StreamReader sr = null;

            try
            {
                sr = new StreamReader(fileName);
                string sXML = sr.ReadToEnd();

                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(sXML);

                // "//file" matches file elements at any depth, not only under files. A missing
                // length or crc32 attribute, or a non-numeric length, throws, and the catch below
                // then returns the entries added so far. A missing or unreadable file gives an
                // empty list.
                XmlNodeList nodes = xmlDoc.SelectNodes("//file");

                foreach (XmlNode node in nodes)
                {
                    filesList.Add(new File(node.InnerText, Convert.ToInt64(node.Attributes["length"].Value), node.Attributes["crc32"].Value));
                }

                sr.Close();
            }
            catch
            {

            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            return filesList;
        }

        // удалить файлы в папке
        public static bool DeleteFiles(string root, System.Collections.Generic.List<File> list)
        {
            string path;

            try
            {
                foreach (File file in list)
                {
                    // Names are joined to root with a backslash. Any "/" left inside a name is
                    // still a valid separator for Path.GetFullPath on Windows.
                    path = root + "\\" + file.Name;

                    // Deletion stops at the first name that resolves outside root and returns
                    // false; files deleted before that stay deleted. A missing file in an existing
                    // folder is not an error, because File.Delete does not throw for it.
                    if (!IsInsideFolder(root, path))
                        return false;

                    System.IO.File.Delete(path);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        // проверить, что путь находится внутри папки root
        private static bool IsInsideFolder(string root, string path)
        {
            // The trailing separator stops prefix matches on sibling folders. Root "C:\Up" gives
            // base "C:\Up\", and "C:\Up\..\Update\a.txt" resolves to "C:\Update\a.txt", which does
            // not start with that base, so the check fails. The comparison ignores case.
            string basePath = Path.GetFullPath(root + "\\");
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        // скопировать файлы из одной папки в другую
        public static bool CopyFiles(string from, string to)
        {
            try
            {
                // получаем весь список файлов
                System.Collections.Generic.List<File> list = TreeDirectory(from);

                string fromFilePath;
                string toFilePath;

                foreach (File file in list)
                {
                    // from and to are joined to the name with no separator, so both must end with
                    // one. For example, from "C:\A\" and name "bin/x.dll" give "C:\A\bin\x.dll".
                    // If from does not exist, TreeDirectory creates it, and the empty list makes
                    // the copy succeed.
                    fromFilePath = from + file.Name;
                    fromFilePath = fromFilePath.Replace("/", "\\");

                    toFilePath = to + file.Name;

                    // проверяем наличие поддиректорий в именах и создаем их при необходимости
                    if (file.Name.Contains("/") || file.Name.Contains("\\"))
                    {
                        int index = file.Name.LastIndexOf("/");

                        if (index == -1)
                            index = file.Name.LastIndexOf("\\");

                        // For "bin/sub/x.dll" the folder part is "bin/sub", and CreateDirectory
                        // builds every missing level of it.
                        string temp = file.Name.Substring(0, index);

                        if (!Directory.Exists(to + temp))
                            Directory.CreateDirectory(to + temp);
                    }

                    try
                    {
                        // Existing target files are overwritten. The first failed copy returns
                        // false and leaves earlier copies in place.
                        System.IO.File.Copy(fromFilePath, toFilePath, true);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        // очистить папку
        public static bool ClearDirectory(string path)
        {
            string[] directories;
            string[] files;
            try
            {
                // Only the contents are removed; the folder at path itself stays. Subfolders and
                // everything in them are deleted before the files, and the first failure returns
                // false while earlier deletions remain.
                directories = Directory.GetDirectories(path);
                files = Directory.GetFiles(path);

                if (directories != null)
                    foreach (string directory in directories)
                    {
                        Directory.Delete(directory,true);
                    }

                if (files != null)
                    foreach (string file in files)
                    {
                        System.IO.File.Delete(file);
                    }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace ClientServer
{
    /// <summary>
    /// Builds a terminal key from hardware identifiers read through WMI.
    /// </summary>
    public static class UniqueKey
    {
        private static RandomNumberGenerator rnd = RandomNumberGenerator.Create();

        /// <summary>
        /// Each WMI reader returns an empty string on any failure, so the key is then built from
        /// fewer parts.
        /// </summary>
        public static string GetProcessorID()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM Win32_Processor");

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    return queryObj["ProcessorId"].ToString();
                }
            }
            catch
            {
            }

            return String.Empty;
        }

        /// <summary>
        /// Возвращает серийный номер операционной системы
        /// </summary>
        /// <returns></returns>
        public static string GetSerialNumberOS()
        {
            try
            {
                var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    return queryObj["SerialNumber"].ToString();
                }
            }
            catch
            {
            }

            return String.Empty;
        }

        public static string GetMotherBoardID()
        {
            try
            {
                String serial = string.Empty;
                SelectQuery query = new SelectQuery("Win32_BaseBoard");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);
                // Keeps the last baseboard's serial when several are returned.
                foreach (ManagementObject share in searcher.Get())
                {
                    serial = share["SerialNumber"].ToString().Trim();
                }
                return serial;
            }
            catch
            {
            }

            return String.Empty;
        }

        public static string GetHardDriveID()
        {
            try
            {
                //получение серийника системного диска
                string l_drive = Environment.GetFolderPath(Environment.SpecialFolder.System).Substring(0, 2);

                // просматривает все жесткие диски
                using (ManagementClass mc = new ManagementClass("Win32_DiskDrive"))
                {
                    foreach (ManagementObject mo in mc.GetInstances()) // цикл по физическим диспкам
                    {
                        string l_serialnumber = mo["SerialNumber"].ToString(); // получаем серийный номер физического диска

                        //Логическим дискам диска, например С: и D: принадлежат партиции диска
                        foreach (ManagementObject mpo in mo.GetRelated("Win32_DiskPartition"))  // цикл по партициям
                        {
                            //каждой партиции принадлежит логический диск
                            foreach (ManagementObject mlo in mpo.GetRelated("Win32_LogicalDisk"))
                            {
                                string l_devID = mlo["DeviceID"].ToString(); // получаем букву устройства

                                if (String.Compare(l_drive, l_devID, StringComparison.OrdinalIgnoreCase) == 0)
                                    return l_serialnumber;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return String.Empty;
        }

        private static string GetMD5Hash(string Value)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] hash = System.Text.Encoding.ASCII.GetBytes(Value);

            hash = md5.ComputeHash(hash);

            string r = "";

            for (int i = 0; i < hash.Length; i++)
                r += hash[i].ToString("x2").ToLower();

            return r;
        }

        private static byte[] GetMD5ByteHash(string Value)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] hash = System.Text.Encoding.ASCII.GetBytes(Value);

            hash = md5.ComputeHash(hash);

            return hash;
        }

        /// <summary>
        /// Returns a key for the given sign version; unknown versions and any failure return null.
        /// </summary>
        public static byte[] GetUniqueKey(int signVersion)
        {

            byte[] result = null;
            try
            {
                byte[] entropy = new byte[4] { 0, 0, 0, 0 };

                string s = GetProcessorID() + GetSerialNumberOS(); // шифрование производится по ключу

                string strHash = GetMD5Hash(s);

                // Version 4 hashes all four identifiers plus a fixed suffix, so changing any part
                // of the hardware changes the key.
                string a = GetMotherBoardID() + GetHardDriveID() + GetProcessorID() + GetSerialNumberOS() + "SALT_PLACEHOLDER"; // новый вариант шифрования

                byte[] newHash = GetMD5ByteHash(a);

                if (signVersion == 0)   //подписать ключём 
                {
                    // LocalMachine protection ties the bytes to this machine.
                    result = ProtectedData.Protect(System.Text.Encoding.Default.GetBytes(strHash), null, DataProtectionScope.LocalMachine);
                    //Алгоритм подписи №0: MD5 (от строки = вендор СПУ  + Модель СПУ + Серийный номер СПУ) Прототипированно операцией DataProtectionScope.LocalMachine
                    //с базовой длиной 16 байт адаптируемый под длину подпольтного ключа добивкой или обрезкой.
                }
                else if (signVersion == 1)
                {
                    result = System.Text.Encoding.Default.GetBytes(strHash);
                    //Алгоритм подписи №1: MD5 (от строки = вендор СПУ  + Модель СПУ + Серийный номер СПУ) с базовой длиной 16 байт адаптируемый 
                    //под длину подпольтного ключа добивкой или обрезкой.
                }
                else if (signVersion == 2)
                {
                    result = ProtectedData.Protect(System.Text.Encoding.Default.GetBytes("Hello"), entropy, DataProtectionScope.LocalMachine);
                    //Алгоритм подписи №2: MD5 (от строки = “Hello”) Прототипированно операцией DataProtectionScope.LocalMachine с базовой длиной 16 байт
                    //адаптируемый под длину подпольтного ключа добивкой или обрезкой.
                }
                else if (signVersion == 3) // Алгоритм подписи №3: MD5 (от строки = “NicE”) Прототипированно операцией DataProtectionScope.LocalMachine адаптированный
                {                          // под базовую длину 8 байт без дополнительных усилий и с последующей адаптацией под длину подпольтного ключа добивкой или обрезкой.
                    result = ProtectedData.Protect(System.Text.Encoding.Default.GetBytes("NicE"), entropy, DataProtectionScope.LocalMachine);
                    // Shorter output is padded with random bytes, so that part differs on each
                    // call.
                    if (result.Length < 8)
                    {
                        int dk = 8 - result.Length;
                        byte[] temp = new byte[dk];
                        rnd.GetBytes(temp);
                        result = result.Concat(temp).ToArray();
                    }
                    else
                    {
                        byte[] newArr = new byte[8];
                        // The stream wraps result itself; writing 8 bytes to the start moves the
                        // position to 8, so the read starts there and takes the next 8 bytes
                        // rather than the first.
                        MemoryStream bf = new MemoryStream(result);
                        bf.Write(result, 0, 8);
                        bf.Read(newArr, 0, newArr.Length);
                        result = newArr;
                    }
                }
                else if (signVersion == 4)  // Алгоритм подписи №4: MD5 (от строки = идентификаторы оборудования + соль)
                {
                    result = newHash;
                }

                // Versions 0 to 2 are brought to 16 bytes; version 4 is already 16 as an MD5 hash.
                if (signVersion != 3 && signVersion != 4)
                {
                    if (result.Length < 16)
                    {
                        int dk = 16 - result.Length;
                        byte[] temp = new byte[dk];
                        rnd.GetBytes(temp);
                        result = result.Concat(temp).ToArray();
                    }
                    else
                    {
                        byte[] newArr = new byte[16];
                        MemoryStream bf = new MemoryStream(result);
                        bf.Write(result, 0, 16);
                        bf.Read(newArr, 0, newArr.Length);
                        result = newArr;
                    }
                }
            }
            catch
            { }

            return result;
        }

        /// <summary>
        /// Fixed 8-byte IV; every call returns the same bytes.
        /// </summary>
        public static byte[] GetIV()
        {
            byte[] result = new byte[8] { 12, 12, 5, 32, 10, 2, 11, 9 };
            return result;
        }
    }
}

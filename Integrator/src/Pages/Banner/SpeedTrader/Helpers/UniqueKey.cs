/*
 * Builds machine-dependent key bytes for Crypto1 from the processor id and OS serial number, read
 * through WMI and hashed with MD5 into a 32-character hex string. GetUniqueKey turns that hash, or
 * a fixed word, into key bytes according to signVersion, then trims or pads them to 16 bytes, or
 * to 8 for version 3. GetIV returns a fixed 8-byte vector for the DES path.
 */
using System;
using System.Linq;
using System.Text;
using System.Management;
using System.Security.Cryptography;
using System.IO;

namespace Pages.Banner.SpeedTrader.Helpers
{
    public static class UniqueKey
    {
        private static RandomNumberGenerator rnd = new RNGCryptoServiceProvider();

        #region Hardwarefuncs

        /// <summary>
        /// Returns the ProcessorId of the first Win32_Processor instance, or an empty string when
        /// the query fails, returns nothing or the property is null.
        /// </summary>
        private static string GetProcessorID()
        {
            ManagementObjectSearcher searcher;
            try
            {
                searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    return queryObj["ProcessorId"].ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Same pattern for the first Win32_OperatingSystem instance's SerialNumber.
        /// </summary>
        private static string GetSerialNumberOS()
        {
            ManagementObjectSearcher searcher;
            try
            {
                searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    return queryObj["SerialNumber"].ToString();
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Получает MD5 хэш строки
        /// </summary>
        /// <param name="Value">Строка которую нужно перевести на хэш</param>
        /// <returns>Возвращает хэш строки в MD5</returns>
        private static string GetMD5Hash(string Value)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] data = Encoding.ASCII.GetBytes(Value);
            data = md5Hasher.ComputeHash(data);
            string hashValue = "";
            // Each byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
            // 32-character string.
            for (int i = 0; i < data.Length; i++)
            {
                hashValue += data[i].ToString("x2").ToLower();
            }
            return hashValue;          
        }






        /// <summary>
        /// Version 0 protects the hash with DPAPI; 1 uses the hash's bytes directly; 2 and 3
        /// protect a fixed word with DPAPI and extra entropy. Any other version leaves ConvertType
        /// null, and the length check below then throws into the catch, so null is returned; a
        /// throwing Protect also returns null.
        /// </summary>
        public static byte[] GetUniqueKey(int signVersion)
        {
            byte[] ConvertType = null;
            try
            {
                byte[] additionalKey = new byte[] { 0, 0, 0, 0 };

                //Получаем информацию о железяках компа
                string s = GetProcessorID() + GetSerialNumberOS();

                //Получаем хэш
                String hashString = GetMD5Hash(s);

                if (signVersion == 0)
                {
                    ConvertType = ProtectedData.Protect(Encoding.Default.GetBytes(hashString), null, DataProtectionScope.LocalMachine);
                }
                else if (signVersion == 1)
                {
                    ConvertType = Encoding.Default.GetBytes(hashString);
                }
                else if (signVersion == 2)
                {
                    ConvertType = ProtectedData.Protect(Encoding.Default.GetBytes("Hello"), additionalKey, DataProtectionScope.LocalMachine);
                }
                else if (signVersion == 3)
                {
                    ConvertType = ProtectedData.Protect(Encoding.Default.GetBytes("NicE"), additionalKey, DataProtectionScope.LocalMachine);

                    // Version 3 becomes 8 bytes, for use as the DES key.
                    if (ConvertType.Length < 8)
                    {
                        // Padding uses random bytes, so a short result would differ from call to
                        // call.
                        int dif = 8 - ConvertType.Length;
                        byte[] temparray = new byte[dif];
                        rnd.GetBytes(temparray);

                        ConvertType = ConvertType.Concat(temparray).ToArray();
                    }
                    else
                    {
                        byte[] temp = new byte[8];
                        MemoryStream ms = new MemoryStream(ConvertType);
                        ms.Write(ConvertType, 0, 8);
                        ms.Read(temp, 0, temp.Length);
                        ConvertType = temp;
                    }
                }

                if (signVersion != 3)
                {
                    //Делаем ключ длинной в 16 байт для AES шифрования
                    if (ConvertType.Length < 16)
                    {
                        int dif = 16 - ConvertType.Length;
                        byte[] temparray = new byte[dif];
                        rnd.GetBytes(temparray);

                        ConvertType = ConvertType.Concat(temparray).ToArray();
                    }
                    else
                    {
                        // The stream wraps ConvertType itself: Write leaves the position at 16, so
                        // Read copies bytes 16 to 31. For version 1 the 32-byte hex hash therefore
                        // yields its last 16 characters; the 8-byte branch above likewise copies
                        // bytes 8 to 15.
                        byte[] temp = new byte[16];
                        MemoryStream ms = new MemoryStream(ConvertType);
                        ms.Write(ConvertType, 0, 16);
                        ms.Read(temp, 0, temp.Length);
                        ConvertType = temp;
                    }
                }
            }
            catch
            { 
            }

            return ConvertType;
        }

        /// <summary>
        /// Returns a new array with the same eight values on every call.
        /// </summary>
        public static byte[] GetIV()
        {
            byte[] IV = new byte[] { 12, 12, 5, 32, 10, 2, 11, 9 };

            return IV;
        }
        
    }
}

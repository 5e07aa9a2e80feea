using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Periphery
{
    /// <summary>
    /// Шифрование строк паролем: ключ AES-256 - SHA-256 от пароля, случайный вектор
    /// инициализации идёт первыми 16 байтами шифровки, результат - Base64.
    /// </summary>
    public static class Encryptor
    {
        public static string EncryptString(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyOf(key);
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(text);
                        cs.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Неверный ключ или испорченная строка дают CryptographicException или FormatException
        /// </summary>
        public static string DecryptString(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = KeyOf(key);
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static byte[] KeyOf(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
            }
        }
    }
}

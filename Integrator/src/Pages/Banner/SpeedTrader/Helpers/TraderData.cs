/*
 * Keeps the current trader's id, login and password in a static instance and persists it to
 * SpeedTrader\config\trader.dat under the working directory. SaveData replaces the instance and
 * serializes it with BinaryFormatter. It then encrypts the bytes with the algorithm that Version
 * selects through AlgorithmFactory, writes trader.dat and copies it to a backups folder. LoadData
 * reads, decrypts and deserializes the file back into the static instance. Version is "2", so
 * Crypto2 is used on both sides. Save failures are swallowed, and load failures surface only as
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Management;

namespace Pages.Banner.SpeedTrader.Helpers
{
    /// <summary>
    /// Required by BinaryFormatter in Serialize; on the way back, TraderDataBinder limits which
    /// type may be deserialized.
    /// </summary>
    [Serializable]
    public class TraderData
    {
        /// <summary>
        /// Read on both save and load, so an existing file is always decrypted with whichever
        /// algorithm the current value selects.
        /// </summary>
        public static string Version { get { return "2"; } }

        public long TraderID { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        /// <summary>
        /// Returned by Data; replaced by SaveData and by a successful LoadData, and left unchanged
        /// when loading fails. It starts empty, with TraderID 0 and null strings.
        /// </summary>
        private static TraderData _person = new TraderData();

        public static TraderData Data { get { return _person; } }

        /// <summary>
        /// Protected, so outside code gets instances only through Data, SaveData and LoadData.
        /// </summary>
        protected TraderData() { }

        public static void SaveData(long TraderID, string Login, string Password)
        {
            _person = new TraderData()
            {
                TraderID = TraderID,
                Login = Login,
                Password = Password
            };

            // Serialize must run before the copy, because the backup is taken from trader.dat. If
            // serializing fails, the copy still backs up whatever trader.dat already held.
            Serialize();

            // Errors creating the folder or copying are ignored, so a failed backup never stops
            // SaveData; the copy overwrites any earlier backup.
            if (!Directory.Exists(Environment.CurrentDirectory + @"\SpeedTrader\backups"))
            {
                try
                {
                    Directory.CreateDirectory(Environment.CurrentDirectory + @"\SpeedTrader\backups");
                }
                catch { }
            }

            try
            {
                File.Copy(Environment.CurrentDirectory + @"\SpeedTrader\config\trader.dat", Environment.CurrentDirectory + @"\SpeedTrader\backups\trader.dat", true);
            }
            catch { }
        }

        /// <summary>
        /// Writes login and password as two lines to trader.bin, separate from the encrypted
        /// trader.dat; the password line is protected with DPAPI for this machine (base64).
        /// </summary>
        public static void WriteData(string Login, string Password)
        {
            // The StreamWriter constructor overwrites an existing trader.bin and throws if the
            // config folder is missing; nothing here catches that.
            using (StreamWriter writer = new StreamWriter(Environment.CurrentDirectory + @"\SpeedTrader\config\trader.bin"))
            {
                writer.WriteLine(Login);
                writer.WriteLine(Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), null, DataProtectionScope.LocalMachine)));
            }
        }

        /// <summary>
        /// Returns false when trader.dat is unreadable, fails to decrypt or holds a type other than
        /// TraderData.
        /// </summary>
        public static bool LoadData()
        {
            return Deserialize();
        }

        #region Serializing

        /// <summary>
        /// trader.dat is only opened with FileMode.Create after serializing and encrypting succeed,
        /// so an exception in those steps leaves the existing file intact; the exception is swallowed.
        /// </summary>
        private static void Serialize()
        {
            FileStream outFile = null;
            MemoryStream ms = new MemoryStream();
            AlgorithmFactory algoFactory = new AlgorithmFactory();
            // CreateAlgorithm returns null for an unknown version; the Encrypt call inside the try
            // would then throw and be swallowed.
            ICryptoAlgorithm algorithm = algoFactory.CreateAlgorithm(Version);

            BinaryFormatter formatter = new BinaryFormatter();
            try
            {
                // Serialized into memory first, so the whole payload can be encrypted as one block
                // and written in a single call.
                formatter.Serialize(ms, _person);
                byte[] data = algorithm.Encrypt(ms.ToArray());
                outFile = new FileStream(Environment.CurrentDirectory + @"\SpeedTrader\config\trader.dat", FileMode.Create);
                outFile.Write(data, 0, data.Length);
            }
            catch
            {

            }
            finally
            {
                ms.Close();
                if (outFile != null)
                    outFile.Close();
            }
        }

        private static bool Deserialize()
        {
            // FileMode.Open runs inside the try, so a missing trader.dat makes LoadData return false.
            FileStream inFile = null;
            MemoryStream ms = new MemoryStream();
            AlgorithmFactory algoFactory = new AlgorithmFactory();
            ICryptoAlgorithm algorithm = algoFactory.CreateAlgorithm(Version);
            
            BinaryFormatter formatter = new BinaryFormatter();
            // Any serialized type other than TraderData makes the binder throw, which the catch
            // below turns into false.
            formatter.Binder = new TraderDataBinder();

            try
            {
                inFile = new FileStream(Environment.CurrentDirectory + @"\SpeedTrader\config\trader.dat", FileMode.Open);
                // The whole file is read into one array and decrypted as one piece, as the DPAPI
                // blob written by Crypto2 must be passed whole.
                byte[] data = new byte[inFile.Length];
                inFile.Read(data, 0, data.Length);
                byte[] dataAfterDeCrypt = algorithm.Decrypt(data);
                ms.Write(dataAfterDeCrypt, 0, dataAfterDeCrypt.Length);

                // Rewinds after writing; otherwise Deserialize would start reading at the end of
                // the stream.
                ms.Position = 0;
                _person = (TraderData)formatter.Deserialize(ms);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                ms.Close();
                if (inFile != null)
                    inFile.Close();
            }
        }

        private sealed class TraderDataBinder : SerializationBinder
        {
            /// <summary>
            /// Matches on the full type name only and ignores the assembly name, so data written by
            /// another build of the assembly still binds.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(TraderData).FullName)
                    return typeof(TraderData);

                throw new SerializationException("Unexpected type " + typeName);
            }
        }

        #endregion
    }

    public class AlgorithmFactory
    {
        /// <summary>
        /// "1" gives Crypto1 and "2" gives Crypto2; any other string gives null.
        /// </summary>
        public ICryptoAlgorithm CreateAlgorithm(string version)
        {
            ICryptoAlgorithm algo = null;

            switch (version)
            {
                case "1":
                    algo = new Crypto1();
                    break;
                case "2":
                    algo = new Crypto2();
                    break;
                default:
                    break;
            }

            return algo;
        }
    }

    /// <summary>
    /// Encrypts with DES, using GetUniqueKey(3) as the key and GetIV as the IV. Decrypting tries,
    /// in order: Rijndael with keys derived from three pass phrases, then DPAPI with extra entropy,
    /// then the same DES as Encrypt. The first attempt that does not throw supplies the result.
    /// </summary>
    public class Crypto1 : ICryptoAlgorithm
    {
        /// <summary>
        /// Key material is computed once, when each Crypto1 instance is constructed.
        /// </summary>
        private string passPhrase = Encoding.Default.GetString(UniqueKey.GetUniqueKey(0));
        private byte[] newPassPhase = UniqueKey.GetUniqueKey(1);
        private byte[] newNewPassPhase = UniqueKey.GetUniqueKey(2);
        private byte[] DESPhase = UniqueKey.GetUniqueKey(3);
        private byte[] IV = UniqueKey.GetIV();

        private string saltValue = "SALT_PLACEHOLDER";
        private string hashAlgorithm = "SHA1";
        private int passwordIterations = 2;
        private string initVector = "IV_PLACEHOLDER16";                                           // must be 16 bytes
        /// <summary>
        /// 256 bits, so each derived key is keySize / 8 = 32 bytes.
        /// </summary>
        private int keySize = 256;

        public byte[] Encrypt(byte[] data)
        {
            Crypto cryptoProvider = null;

            try
            {
                // DESPhase is the 8-byte version-3 key and IV is the 8-byte array from GetIV,
                // matching DES's key and block size.
                cryptoProvider = new Crypto(CryptoAlgo.DES, DESPhase, IV);
                byte[] encrypted = cryptoProvider.EncryptBytes(data);

                return encrypted;
            }
            finally
            {
                if (cryptoProvider != null)
                {
                    cryptoProvider.Dispose();
                }
            }
        }

        public byte[] Decrypt(byte[] data)
        {
            byte[] decryptedValue;
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            #region MyRegion
            try
            {
                // Stretches the pass phrase with the salt, SHA1 and 2 iterations into the 32-byte
                // Rijndael key.
                PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
                byte[] keyBytes = password.GetBytes(keySize / 8);

                RijndaelManaged symmetricKey = new RijndaelManaged();
                symmetricKey.Mode = CipherMode.CBC;

                ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

                MemoryStream memoryStream = new MemoryStream(data);
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // The buffer is as long as the ciphertext, which is never shorter than the
                // plaintext, so the returned array can end with zero bytes after the decrypted
                // data.
                decryptedValue = new byte[data.Length];
                cryptoStream.Read(decryptedValue, 0, decryptedValue.Length);

                memoryStream.Close();
                cryptoStream.Close();

                return decryptedValue;
            }
            catch 
            {
                // Each nested attempt repeats the Rijndael decryption with the next pass phrase
                // and is reached only when the previous attempt threw.
                try
                {
                    PasswordDeriveBytes passwordNewPassPhase = new PasswordDeriveBytes(newPassPhase, saltValueBytes, hashAlgorithm, passwordIterations);
                    byte[] keyBytesNewPassPhase = passwordNewPassPhase.GetBytes(keySize / 8);
                    RijndaelManaged symmetricKeyNewPass = new RijndaelManaged();
                    symmetricKeyNewPass.Mode = CipherMode.CBC;
                    ICryptoTransform decryptorNewPass = symmetricKeyNewPass.CreateDecryptor(keyBytesNewPassPhase, initVectorBytes);

                    MemoryStream memoryStreamNewPass = new MemoryStream(data);
                    CryptoStream cryptoStreamNewPass = new CryptoStream(memoryStreamNewPass, decryptorNewPass, CryptoStreamMode.Read);
                    decryptedValue = new byte[data.Length];
                    cryptoStreamNewPass.Read(decryptedValue, 0, decryptedValue.Length);

                    memoryStreamNewPass.Close();
                    cryptoStreamNewPass.Close();

                    return decryptedValue;
                }
                catch
                {
                    try
                    {
                        PasswordDeriveBytes passwordNewNewPassPhase = new PasswordDeriveBytes(newNewPassPhase, saltValueBytes, hashAlgorithm, passwordIterations);
                        byte[] keyBytesNewPassPhase = passwordNewNewPassPhase.GetBytes(keySize / 8);
                        RijndaelManaged symmetricKeyNewPass = new RijndaelManaged();
                        symmetricKeyNewPass.Mode = CipherMode.CBC;
                        ICryptoTransform decryptorNewPass = symmetricKeyNewPass.CreateDecryptor(keyBytesNewPassPhase, initVectorBytes);

                        MemoryStream memoryStreamNewPass = new MemoryStream(data);
                        CryptoStream cryptoStreamNewPass = new CryptoStream(memoryStreamNewPass, decryptorNewPass, CryptoStreamMode.Read);
                        decryptedValue = new byte[data.Length];
                        cryptoStreamNewPass.Read(decryptedValue, 0, decryptedValue.Length);

                        memoryStreamNewPass.Close();
                        cryptoStreamNewPass.Close();

                        return decryptedValue;
                    }
                    catch
                    {
                        try
                        {
                            // The entropy passed to Unprotect must equal the entropy used when the
                            // data was protected, or Unprotect throws.
                            byte[] additionalKey = new byte[] { 0, 0, 0, 0 };
                            byte[] datastore = ProtectedData.Unprotect(data, additionalKey, DataProtectionScope.LocalMachine);
                            return datastore; 
                        }
                        catch
                        {
                            // Mirrors Encrypt, so data written by Crypto1.Encrypt is recovered
                            // only after the four earlier attempts have failed; if DES also
                            // throws, the exception leaves Decrypt.
                            Crypto cryptoProvider = null;

                            try
                            {
                                cryptoProvider = new Crypto(CryptoAlgo.DES, DESPhase, IV);
                                byte[] decrypted = cryptoProvider.DecryptBytes(data);
                                return decrypted;
                            }
                            finally
                            {
                                if (cryptoProvider != null)
                                {
                                    cryptoProvider.Dispose();
                                }
                            }
                        }
                    }                  
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// Machine-scope DPAPI with no extra entropy: any account on the same machine can decrypt the
    /// data, but another machine cannot.
    /// </summary>
    public class Crypto2 : ICryptoAlgorithm
    {
        public byte[] Encrypt(byte[] data)
        {
            return ProtectedData.Protect(data, null, DataProtectionScope.LocalMachine);
        }

        public byte[] Decrypt(byte[] data)
        {
            return ProtectedData.Unprotect(data, null, DataProtectionScope.LocalMachine);
        }
    }
}

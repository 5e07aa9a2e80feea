using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;

namespace Pages.Banner.SpeedTrader.Helpers
{

    /// <summary>
    /// Encrypts or decrypts streams, files or buffers with symmetric algorithms.
    /// </summary>
    public class Crypto : IDisposable
    {
        /// <summary>
        /// DES, RC2, Rijndael or TripleDES instance; only it holds key and IV.
        /// </summary>
        private SymmetricAlgorithm cAlgo;

        /// <summary>
        /// Declared only; no member of this class calls it.
        /// </summary>
        [DllImport("KERNEL32 .DLL", EntryPoint = "RtlZeroMemory")]
        private static extern bool ZeroMemory(IntPtr Destination, int Length);

        /// <summary>
        /// Creates a new instane of the <see cref="Crypto"/> encrypt/decrypt helper class.
        /// </summary>
        /// <param name="algo">The symmtric algorithm to use.</param>
        public Crypto(CryptoAlgo algo) : this(algo, null, null)
        {
        }

        private readonly int BufSize = 1024;

        /// <summary>
        /// Creates a new instane of the <see cref="Crypto"/> encrypt/decrypt helper class.
        /// </summary>
        /// <param name="algo"> The symmtric algorithm to use.</param>
        /// <param name="key">The secret key.</param>
        /// <param name="iv">The initial vector needed to decrypt the source</param>
        public Crypto(CryptoAlgo algo, byte[] key, byte[] iv)
        {
            switch (algo)
            {
                case CryptoAlgo.DES:
                    cAlgo = DES.Create();
                    break;
                case CryptoAlgo.RC2:
                    cAlgo = RC2.Create();
                    break;
                case CryptoAlgo.Rijndael:
                    cAlgo = Rijndael.Create();
                    break;
                case CryptoAlgo.TripleDES:
                    cAlgo = TripleDES.Create();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("algo");
            }

            if (key != null)
            {
                cAlgo.Key = key;
                cAlgo.IV = iv;
            }
        }

        /// <summary>
        /// Gets the symmetric key used for the encrypt/decrypt operations.
        /// </summary>
        public byte[] Key
        {
            get { return cAlgo.Key; }
        }

        /// <summary>
        /// Gets the initial vector needed to decrypt a source encrypted
        /// with this instance.
        /// </summary>
        public byte[] IV
        {
            get { return cAlgo.IV; }
        }

        /// <summary>
        /// Encrypts a file.
        /// </summary>
        /// <param name="inPath">The full path to the input file.</param>
        /// <param name="outPath">The full output path with the encrypted file will be written.</param> 
        public void EncryptFile(string inPath, string outPath)
        {
            using (FileStream inStream = File.OpenRead(inPath))
            using (FileStream outStream = new FileStream(outPath, FileMode.Create, FileAccess.Write))
                EncryptStream(inStream, outStream);
        }

        /// <summary>
        /// Decrypts a file.
        /// </summary>
        /// <param name="inPath">The full path to the input file.</param>
        /// <param name="outPath">The full output path with the decrypted file will be written.</param> 
        public void DecryptFile(string inPath, string outPath)
        {
            using (FileStream inStream = File.OpenRead(inPath))
            using (FileStream outStream = new FileStream(outPath, FileMode.Create, FileAccess.Write))
                DecryptStream(inStream, outStream);
        }

        /// <summary>
        /// Encrypts a buffer.
        /// </summary>
        /// <param name="buffer">The data buffer to encrypt.</param>
        public byte[] EncryptBytes(byte[] buffer)
        {
            using (MemoryStream inStream = new MemoryStream(buffer))
            using (MemoryStream outStream = new MemoryStream())
            {
                EncryptStream(inStream, outStream);
                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Decrypts a buffer.
        /// </summary>
        /// <param name="buffer">The data buffer to decrypt.</param>
        public byte[] DecryptBytes(byte[] buffer)
        {
            using (MemoryStream inStream = new MemoryStream(buffer))
            using (MemoryStream outStream = new MemoryStream())
            {
                DecryptStream(inStream, outStream);
                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Encrypts a stream.
        /// </summary>
        /// <param name="inStream">The input stream to encrypt (bytes will be read from the stream).</param>
        /// <param name="outStream">The output stream to write the encrypted data.</param>
        public void EncryptStream(Stream inStream, Stream outStream)
        {
            // Disposing the CryptoStream writes the final padded block and closes outStream as
            // well.
            using (ICryptoTransform encryptor = cAlgo.CreateEncryptor())
            using (CryptoStream cryptStream = new CryptoStream(outStream, encryptor, CryptoStreamMode.Write))
            {
                byte[] buf = new byte[BufSize];
                int readBytes = 0;

                while ((readBytes = inStream.Read(buf, 0, buf.Length)) != 0)
                    cryptStream.Write(buf, 0, readBytes);
                // Flush does not write the final block; that happens only on dispose, so outStream
                // is complete only after the using block ends.
                cryptStream.Flush();
                outStream.Flush();
            }
        }

        /// <summary>
        /// Decrypts a stream.
        /// </summary>
        /// <param name="inStream">The input stream to decrypt (bytes will be read from the stream).</param>
        /// <param name="outStream">The output stream to write the decrypted data.</param>
        public void DecryptStream(Stream inStream, Stream outStream)
        {
            using (ICryptoTransform decryptor = cAlgo.CreateDecryptor())
            using (CryptoStream cryptStream = new CryptoStream(inStream, decryptor, CryptoStreamMode.Read))
            {
                byte[] buf = new byte[BufSize];
                int readBytes = 0;

                // A wrong key or damaged data usually raises CryptographicException at the final
                // block.
                while ((readBytes = cryptStream.Read(buf, 0, buf.Length)) != 0)
                    outStream.Write(buf, 0, readBytes);
                outStream.Flush();
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="Crypto"/> object.
        /// </summary>

        public void Dispose()
        {
            // Clear zeroes key material; the instance cannot be used afterwards.
            cAlgo.Clear();
        }
    }
}

/*
 * Compresses and decompresses byte arrays in the raw deflate format of Ionic.Zlib, with string
 * overloads that use Encoding.Default on both sides. Each byte method wraps the input in a
 * MemoryStream, runs it through a DeflateStream and collects the output. Both streams are disposed
 * in a finally block, even when deflate throws. Null or empty input is rejected with an exception
 * instead of producing an empty result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Ionic.Zlib;

namespace ClientServer
{
    public static class CompressWrapper
    {
        public static byte[] Compress(byte[] message)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (message.Length == 0) throw new ArgumentException("Length == 0");
            
            byte[] buffer = null; MemoryStream mstream = null;
            DeflateStream cstream = null;

            try
            {
                mstream = new MemoryStream(message);
                // The compressing DeflateStream is read from here, not written to, so the bytes
                // copied out are the deflated form of the message.
                cstream = new DeflateStream(mstream, CompressionMode.Compress);
                MemoryStream packed = new MemoryStream();
                cstream.CopyTo(packed);
                buffer = packed.ToArray();
            }
            finally
            {                
                if (mstream != null) mstream.Dispose(); 
                if (cstream != null) cstream.Dispose();
            }

            return buffer;
        }

        public static byte[] DeCompress(byte[] message)
        {
            if (message == null) throw new ArgumentNullException("message");
            if (message.Length == 0) throw new ArgumentException("Length == 0");
            
            byte[] buffer = null; MemoryStream mstream = null;
            DeflateStream cstream = null;

            try
            {
                mstream = new MemoryStream(message);
                cstream = new DeflateStream(mstream, CompressionMode.Decompress);
                List<byte> newMessage = new List<byte>();
                while(true)
                {
                    // Bytes are read one at a time until ReadByte returns -1 at end of stream. A
                    // growing list is used because the decompressed length is not known in
                    // advance.
                    int status = cstream.ReadByte();
                    if (status == -1) break;
                    newMessage.Add((byte)status);
                }                
                buffer = newMessage.ToArray();                
            }
            finally
            {
                if (mstream != null) mstream.Dispose();
                if (cstream != null) cstream.Dispose();
            }
            return buffer;
        }

        /// <summary>
        /// The string is turned into bytes with Encoding.Default and compressed, and the compressed
        /// bytes are turned back into a string with the same encoding.
        /// </summary>
        public static string Compress(string message)
        {
            return System.Text.Encoding.Default.GetString(CompressWrapper.Compress(System.Text.Encoding.Default.GetBytes(message)));
        }

        public static string DeCompress(string message)
        {
            return System.Text.Encoding.Default.GetString(CompressWrapper.DeCompress(System.Text.Encoding.Default.GetBytes(message)));
        }
    }
}

/*
 * Computes the standard reflected CRC-32 of a stream. It uses polynomial 0xEDB88320, starts from
 * all ones and inverts the result at the end. Input is read from the stream's current position to
 * its end in 1024-byte chunks, and the 256-entry lookup table is rebuilt on every call.
 */
using System.IO;

namespace UpdateSystem
{
    /// <summary>
    /// Вычисление контрольный суммы по алгоритму CRC32.
    /// </summary>
    public static class CRC32
    {
        /// <summary>
        /// Вычислить контрольную сумму.
        /// </summary>
        /// <param name="stream">Поток данных, по которм необходимо вычислить контрольную сумму.</param>
        public static uint Calculate(Stream stream)
        {
            uint dwPolynomial = 0xEDB88320, i, j;
            uint crc = uint.MaxValue;
            byte[] buffer = new byte[1024];

            uint[] dwCRCTable = new uint[256];

            for (i = 0; i < 256; ++i)
            {
                uint dwCRC = i;
                for (j = 8; j > 0; --j)
                {
                    if ((dwCRC & 1) == 1)
                        dwCRC = (dwCRC >> 1) ^ dwPolynomial;
                    else
                        dwCRC >>= 1;
                }
                dwCRCTable[i] = dwCRC;
            }

            // The stream is not rewound, so bytes before its current position are left out. An
            // empty stream skips the loop and returns the inverse of 0xFFFFFFFF, which is 0.
            int read = stream.Read(buffer, 0, 1024);

            while (read > 0)
            {
                for (int index = 0; index < read; ++index)
                    crc = ((crc >> 8) ^ dwCRCTable[(((byte)buffer[index]) ^ crc) & 0xFF]);

                read = stream.Read(buffer, 0, 1024);
            }

            return ~crc;
        }
    }
}

using System;
using System.Linq;
using System.Text;

namespace devices.Validators.NvHelpers
{
    /// <summary>
    /// Builds validator request frames laid out as STX, SEQ, LEN, command and data, then CRC low
    /// and high bytes. The sequence byte alternates between 0x80 and 0x00.
    /// </summary>
    public static class NvWrapper
    {
        private static readonly byte STX = 0x7F;
        private static readonly ushort Polynom = 32773;
        /// <summary>
        /// Static and shared by every caller, so two validators framed through this class alternate
        /// one common sequence.
        /// </summary>
        private static byte SEQ = 128;

        /// <summary>
        /// A lookup table for the polynomial, MSB-first, filled once in the static constructor.
        /// </summary>
        private static ushort[] CrcTable = new ushort[256];
        static NvWrapper()
        {
            ushort remainder;
            ushort val;
            for (int i = 0; i < CrcTable.Length; i++)
            {
                remainder = 0;
                // Перемещение значения байта в верхние 8 разрядов регистра
                val = (ushort)(i << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    // Если “старший” бит значения и “старший” бит остатка не равны
                    if (((remainder ^ val) & 0x8000) > 0)
                    {
                        // то остаток сдвигается влево и перед ним ставится 1,
                        // после чего он побитно складывается по модулю 2 с 
                        // порождающим многочленом (в нашем случае 0x8005 == 10000000000000101)
                        remainder = (ushort)((remainder << 1) ^ Polynom);
                    }
                    else
                    {
                        remainder <<= 1;
                    }
                    // Перемещение младшего значения в следующий разряд
                    val <<= 1;
                }
                // Сохранение контрольной суммы хеша для каждого значения байта                
                CrcTable[i] = remainder;
            }
        }
        /// <summary>
        /// Последовательность:
        ///         <STX><SEQ><LEN><DATA><CRC_L><CRC_H>
        /// </summary>
        /// <param name="requestBytes">Массив, для которого рассчитывается контрольная сумма</param>
        private static Byte[] CalculateChecksum(Byte[] requestBytes)
        {
            // The STX byte is skipped, so the CRC covers SEQ through the last data byte.
            var tempBytes = new Byte[requestBytes.Length - 1];
            Array.Copy(requestBytes, 1, tempBytes, 0, tempBytes.Length);

            // Контрольная сумма имеет начальное значение 65535
            ushort crc = 0xFFFF;

            foreach (byte b in tempBytes)
            {
                // Выделение значения старшего байта регистра
                byte tableIndex_xor = (byte)(crc >> 8);
                tableIndex_xor ^= (byte)(255 & b);

                crc = (ushort)((crc << 8) ^ CrcTable[tableIndex_xor]);
            }
            // Результат - байты младший-затем-старший
            return BitConverter.GetBytes(crc);
        }

        /// <summary>
        /// Expects the whole frame with STX and the CRC on the end. A null or too short array
        /// throws inside the try and gives false.
        /// </summary>
        public static Boolean VerifyChecksum(Byte[] responseBytes)
        {
            try
            {
                var temp = new byte[responseBytes.Length - 2];
                Array.Copy(responseBytes, 0, temp, 0, temp.Length);

                //вычислю CRC у полученной посылки
                var tempCrc = CalculateChecksum(temp);

                //теперь сравню контрольные суммы
                if (responseBytes[responseBytes.Length - 2] == tempCrc[0] && responseBytes[responseBytes.Length - 1] == tempCrc[1])
                    return true;
            }
            catch { }
            return false;
        }      

        /// <summary>
        /// Each call flips SEQ before building the frame, so resending the same command produces a
        /// new sequence byte.
        /// </summary>
        public static Byte[] RequestBytes(NvCommand nvCommand, Byte[] data = null)
        {
            //сформирую and recalc [SEQ]
            if (SEQ == 0)
                SEQ = 128;
            else
                SEQ = 0;

            // LEN counts the command byte plus data: with no data LEN is 1, and 3 data bytes give
            // LEN 4. Data longer than 254 bytes overflows the LEN byte.
            Byte[] requestBytes = new Byte[] { STX, SEQ, (data == null ? (byte)0x01 : (byte)(data.Length + 1)), (byte)nvCommand };
            if (data != null)
                requestBytes = requestBytes.Concat(data).ToArray();

            Byte[] requestCrc = CalculateChecksum(requestBytes);

            requestBytes = requestBytes.Concat(requestCrc).ToArray();

            return requestBytes;
        }
    }
}

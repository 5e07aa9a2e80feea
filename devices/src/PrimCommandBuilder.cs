/*
 * Builds text command frames in code page 866: STX, a fixed password, a rolling sequence byte, the
 * command code and each parameter followed by a 0x1C separator, then ETX. A four-character hex
 * checksum over everything before it closes the frame. The sequence byte is static and shared by
 * all callers, and CheckCRC checks the same checksum on a received frame.
 */
using System;
using System.Linq;
using System.Text;

namespace devices
{
    class PrimCommandBuilder
    {
        private static readonly string s_password = "AERF";
        private static Encoding enc = Encoding.GetEncoding(866);

        private static byte _DifferByte = 31; //0x1F

        /// <summary>
        /// The byte is advanced before it is returned, so the first call gives 32. After 254 the
        /// next call gives 31, so later cycles run 31..254.
        /// </summary>
        private static byte GetDifferByte()
        {
            if (_DifferByte == 254)
            {
                _DifferByte = 31;
            }
            else
            {
                _DifferByte++;
            }
            return _DifferByte;
        }

        public static PrimCommand GetCommand(string cmdCode, byte[] param1 = null, byte[] param2 = null)
        {
            var diffByte = GetDifferByte();
            var data = PrepareCommand(cmdCode, diffByte , param1, param2);

            return new PrimCommand(CommandType.Simple, cmdCode, diffByte, data);
        }

        private static byte[] PrepareCommand(string cmdCode, byte diffByte, byte[] bParam1 = null, byte[] bParam2 = null)
        {
            var b = diffByte;
            byte[] FS = { 0x1C };
            var pass = enc.GetBytes(s_password);
            var cmCode = enc.GetBytes(cmdCode);
            
            var res0 = new byte[] { 0x02 }.Concat(pass).Concat(new byte[] { b })
                .Concat(cmCode).Concat(FS);

            if (bParam1 != null)
            {
                res0 = res0.Concat(bParam1).Concat(FS);
                // The second parameter is written only when the first is given.
                if (bParam2 != null)
                {
                    res0 = res0.Concat(bParam2).Concat(FS);
                }
            }
            res0 = res0.Concat(new byte[] { 0x03 });

            var crc = CalculateCRC(res0.ToArray());

            return res0.Concat(enc.GetBytes(crc)).ToArray();
        }

        private static string CalculateCRC(byte[] input)
        {
            long crc = 0;
            for (int i = 0; i < input.Length; i++)
            {
                crc += input[i];
            }
            // The sum of all bytes is written low byte first, two uppercase hex digits each; for
            // example, a sum of 0x0234 gives "3402".
            return string.Format("{0:x2}{1:x2}", (crc & 0xff), (crc >> 8)).ToUpper();
        }

        public static bool CheckCRC(byte[] input)
        {
            // Frames under 11 bytes are refused; otherwise the last four bytes are compared with
            // the checksum of all bytes before them.
            if (input.Length < 11)
            {
                return false;
            }

            var crc = CalculateCRC(input.Take(input.Length - 4).ToArray());
            var crcResponse = enc.GetString(input, input.Length - 4, 4);

            return crc == crcResponse;
        }

        public static bool CheckSimple(PrimCommand command, byte[] input)
        {
            return true;
        }
    }
}

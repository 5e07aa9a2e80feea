/*
 * Parses hexadecimal digits stored as text inside byte arrays: each slice is decoded with code
 * page 866 and converted from base 16.
 */
using System.Text;

namespace devices
{
    public static class PrimKkmHelper
    {
        private static Encoding enc = Encoding.GetEncoding(866);

        public static byte HexToByte(byte[] data, int index, int len)
        {
            string str = enc.GetString(data, index, len);
            return (byte)System.Convert.ToInt32(str, 16);           
        }

        public static int HexToInt(byte[] data, int index, int len)
        {
            string str = enc.GetString(data, index, len);
            return System.Convert.ToInt32(str, 16);
        }

        /// <summary>
        /// Swaps the two low bytes of the parsed value, so "1234" parses to 0x1234 and returns
        /// 0x3412.
        /// </summary>
        public static int HexSwapToInt(byte[] data, int index, int len)
        {
            string str = enc.GetString(data, index, len);
            int number = System.Convert.ToInt32(str, 16);

            return (((number & 0xff) << 8) | (number >> 8));
        }

        /// <summary>
        /// Parses the slice as a 64-bit hex value without reordering any bytes.
        /// </summary>
        public static long HexSwapToLong(byte[] data, int index, int len)
        {
            string str = enc.GetString(data, index, len);
            return System.Convert.ToInt64(str, 16);
        }
    }
}

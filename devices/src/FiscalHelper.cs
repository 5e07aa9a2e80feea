/*
 * Converts between numbers and the byte layouts fiscal devices use. These are packed BCD, with two
 * decimal digits per byte and the last byte holding hundredths, and little-endian binary for Yarus
 * money. Strings use code page 866. It also pins a byte array in memory for a call into a native
 * library.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace devices
{
    public static class FiscalHelper
    {
        /// <summary>
        /// Init builds this with no entries.
        /// </summary>
        public static readonly Dictionary<int, string> KKMErrors = Init();

        static Dictionary<int, string> Init()
        {
            var d = new Dictionary<int, string>();

            return d;
        }
        /// <summary>
        /// end is exclusive, so start 2 and end 5 decode three bytes.
        /// </summary>
        public static string ExtractString(byte[] data, int start, int end)
        {
            return Encoding.GetEncoding(866).GetString(data, start, end - start);
        }
        /// <summary>
        /// Gives two hex digits, so 0x42 becomes "42".
        /// </summary>
        public static string BcdToStr(byte b)
        {
            return BitConverter.ToString(new byte[] { b });
        }
        /// <summary>
        /// The high nibble is the tens digit and the low nibble the units, so 0x42 gives 42.
        /// Nibbles above 9 are not rejected; 0x1A gives 20.
        /// </summary>
        public static int BcdToInt(byte b)
        {
            int res = 0;
            int m = b >> 4;
            int n = b & (15);
            res *= 10;
            res += m;
            res *= 10;
            res += n;
            return res;
        }
        /// <summary>
        /// Reverse of BcdToInt: 42 gives 0x42. Negative values and values of 100 or more throw.
        /// </summary>
        public static byte IntToBcd(int i)
        {
            if (i >= 0 && i < 100)
                return (byte)((i / 10) << 4 | (i % 10));
            else
                throw new ArgumentOutOfRangeException("value mast be less then 100");
        }
        /// <summary>
        /// The value is multiplied by 10 before packing, which leaves one zero digit at the end.
        /// The fifth byte is left at 0. For example, 1234 becomes 12340, stored as 00 01 23 40 00.
        /// A negative count throws from IntToBcd.
        /// </summary>
        public static byte[] BigIntToBcd(int count)
        {
            if (count > 999999)
                throw new ArgumentOutOfRangeException("value mast be less then 9999999");

            byte[] result = new byte[5];
            count = count * 10;
            for (int i = 3; i >= 0; i--)
            {
                result[i] = IntToBcd(count % 100);
                count = count / 100;
            }
            return result;
        }
        /// <summary>
        /// Four bytes hold the whole part and the fifth holds the hundredths, with further digits
        /// cut off. For example, 1234.567 gives 00 00 12 34 56. Negative sums throw from IntToBcd.
        /// </summary>
        public static byte[] DecimalToBcd(decimal sum)
        {
            if (sum >= 100000000)
                throw new ArgumentOutOfRangeException("value mast be less then 100000000");
            byte[] data = new byte[5];
            int fract = (int)((sum - decimal.Truncate(sum)) * 100);
            int whole = (int)decimal.Truncate(sum);

            for (int i = 3; i >= 0; i--)
            {
                data[i] = IntToBcd(whole % 100);
                whole /= 100;
            }
            data[4] = IntToBcd(fract);
            return data;
        }
        /// <summary>
        /// Reads the DecimalToBcd layout back: 00 00 12 34 56 gives 1234.56. Fewer than two bytes
        /// gives -1.
        /// </summary>
        public static decimal BcdToDecimal(byte[] data)
        {
            int ln = data.Length;
            if (ln < 2) return -1m;
            int fract = BcdToInt(data[ln - 1]);
            int whole = 0;
            for (int i = 0; i < ln - 1; i++)
            {
                whole = whole * 100 + BcdToInt(data[i]);
            }
            return (whole + 0.01m * fract);
        }
        /// <summary>
        /// The first byte is the least significant, so 34 12 gives 0x1234, which is 4660.
        /// </summary>
        public static long HexToInt(byte[] data)
        {
            long res = 0;
            if (data == null || data.Length == 0)
                throw new Exception("Ошибочный формат данных для перевода");
            for (int i = 0; i < data.Length; i++)
            {
                res |= ((long)data[i]) << (8 * i);
            }
            return res;
        }
        /// <summary>
        /// Stores the amount in hundredths as little-endian binary, so 12.34 gives 1234 = D2 04 00
        /// 00 00. Zero or negative amounts leave all five bytes zero; values needing more than five
        /// bytes run past the array and throw.
        /// </summary>
        public static byte[] DecimalToYarusMoney(decimal sum)
        {
            byte[] data = new byte[5];
            var tmp1m = sum;
            tmp1m *= 100;
            long tmp = (long)tmp1m;
            
            int i = 0;
            while (tmp > 0)
            {
                data[i++] = (byte)(tmp & 0xFF);
                tmp = tmp >> 8;
            }
            return data;
        }

        [DllImport(@"cyrazo.dll", CharSet = CharSet.Ansi)]
        static extern void sub_452680(int arg_4, IntPtr arg_0);
        /// <summary>
        /// The array is pinned so the garbage collector cannot move it while the native call holds
        /// its address. The handle is freed in finally even if the call throws.
        /// </summary>
        public static void PrepareSecureBytes(int arg_4, byte[] data)
        {
            var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                var pData = Marshal.UnsafeAddrOfPinnedArrayElement(data, 0);
                sub_452680(arg_4, pData);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}

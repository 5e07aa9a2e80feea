/*
 * Encodes numbers as little-endian bytes. Prices become rounded hundredths, and counts become a
 * decimal-places byte plus the scaled integer. Only the static factories create instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cashregisters.TerminalFA
{
    public class ByteValue
    {
        private List<byte> Value { get; set; }

        private ByteValue()
        {
            Value = new List<byte>();
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the stored bytes.
        /// </summary>
        public byte[] ToArray()
        {
            return Value.ToArray();
        }

        public int Size
        {
            get
            {
                return Value.Count;;
            }
        }

        public static ByteValue ConvertToPrice(double value)
        {
            var result = new ByteValue();

            // 12.34 becomes 1234 (0x04D2), which is emitted as D2 04. The do loop means zero still
            // yields one 00 byte.
            var val = Convert.ToInt64(value * 100);
            var buf = (ulong) val;

            do
            {
                var bytes = (byte)(buf & 0xFF);
                buf >>= 8;
                result.Value.Add(bytes);
            } while (buf > 0);

            return result;
        }

        public static ByteValue ConvertToPrice5(double value)
        {
            var result = new ByteValue();

            var val = Convert.ToInt64(value * 100);
            var buf = (ulong)val;

            // Always emits exactly five bytes, and anything above the fifth byte is dropped.
            for (int i = 0; i < 5; i++)
            {
                var bytes = (byte)(buf & 0xFF);
                buf >>= 8;
                result.Value.Add(bytes);
            } 

            return result;
        }

        public static ByteValue ConvertToCount(double value)
        {
            var result = new ByteValue();

            byte rate = 0;

            var buf = (uint) Math.Round(value);

            // Scales by ten until the value is within 1e-6 of an integer, counting the steps in
            // rate: 1.5 yields rate 1 and buf 15, giving the result 01 0F.
            while (Math.Abs(value - buf) > 1e-6)
            {
                ++rate;
                value *= 10;
                buf = (uint) Math.Round(value);
            }

            // The scale byte comes first, before the value bytes.
            result.Value.Add(rate);

            do
            {
                var bytes = (byte)(buf & 0xFF);
                buf >>= 8;
                result.Value.Add(bytes);
            } while (buf > 0);

            return result;
        }
    }
}

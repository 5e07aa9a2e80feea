/*
 * Builds byte frames for a dispenser. Each frame is EOT, ID, STX, a command byte, optional ASCII
 * digits and ETX, closed by an XOR checksum over all those bytes. The dispense methods compute the
 * frame at call time; the other methods return fixed frames with the checksum already in place.
 */
using System.Linq;

namespace devices.Dispenser
{
    public class PoolonCommadBuilder
    {
        private byte EOT = 0x04;
        private byte ID = 0x50;
        private byte STX = 0x02;
        private byte ETX = 0x03;

        /// <summary>
        /// XOR of every byte in the array; for Purge, 0x04^0x50^0x02^0x44^0x03 gives 0x11, its last
        /// byte.
        /// </summary>
        private byte GetCRC(byte[] array)
        {
            byte result = 0x00;
            for (int ind = 0; ind < array.Length; ind++)
            {
                result = (byte)(result ^ array[ind]);
            }
            return result;
        }

        public byte[] Purge()
        {
            return new byte[]{0x04,0x50,0x02,0x44,0x03,0x11};
        }

        public byte[] DispenseUpper(int count)
        {
            // Splits count into two ASCII digits: 25 gives '2' (0x32) and '5' (0x35). Only 0 to 99
            // give two decimal digits; 123 would give 0x3C for the high byte.
            int numH = (int)(count / 10) + 48;
            int numL = (count % 10) + 48;
            byte[] result = new byte[] { EOT, ID, STX, (byte)'E', (byte)numH, (byte)numL, ETX };
            byte crc = GetCRC(result);
            // The checksum covers every byte before it, from EOT through ETX.
            return result.Concat(new byte[]{crc}).ToArray();
        }

        public byte[] DispenseLower(int count)
        {
            int numH = (int)(count / 10) + 48;
            int numL = (count % 10) + 48;
            byte[] result = new byte[] { EOT, ID, STX, (byte)'U', (byte)numH, (byte)numL, ETX };
            byte crc = GetCRC(result);
            return result.Concat(new byte[] { crc }).ToArray();
        }

        /// <summary>
        /// Sends both counts in one frame, upper first, each as two ASCII digits computed as in
        /// DispenseUpper.
        /// </summary>
        public byte[] DispenseUpperAndLower(int upper_count, int lower_count)
        {
            int numUpperH = (int)(upper_count / 10) + 48;
            int numUpperL = (upper_count % 10) + 48;
            int numLowerH = (int)(lower_count / 10) + 48;
            int numLowerL = (lower_count % 10) + 48;
            byte[] result = new byte[] { EOT, ID, STX, (byte)'V', (byte)numUpperH, (byte)numUpperL, (byte)numLowerH, (byte)numLowerL, ETX };
            byte crc = GetCRC(result);
            return result.Concat(new byte[] { crc }).ToArray();
        }

        public byte[] GetRomVersion()
        {
            // The checksum 0x12 covers the bytes from 0x04 through 0x03 only; the leading 0x06 is
            // not included.
            return new byte[] { 0x06,0x04,0x50,0x02,0x47,0x03,0x12};
        }

        public byte[] TestUpperDispense()
        {
            return new byte[] {0x04,0x50,0x02,0x76,0x03,0x23};
        }
        public byte[] TestLowerDispense()
        {
            return new byte[] {0x04,0x50,0x02,0x77,0x03,0x22};
        }
        public byte[] GetStatus()
        {
            return new byte[] {0x04,0x50,0x02,0x46,0x03,0x13}; 
        }
    }
}

using System.IO.Ports;
using System.Linq;
using devices;
using pelranix;
using Xunit;

namespace Tests.Devices
{
    public class PuloonTests
    {
        /// <summary>
        /// Stand-in LCDM-1000: EOT 50 STX 'E' count(2 ASCII) ETX BCC is answered with ACK and
        /// SOH 50 STX 'E', notes out of the cassette, notes to the customer, error, reject cause,
        /// notes rejected, ETX BCC; one note of each dispense goes to the reject tray.
        /// </summary>
        private static void Lcdm1000(SerialPort p)
        {
            if (p.ReadByte() != 0x04)
                return;
            var cmd = PtyPair.Read(p, 6);
            if (cmd[2] != 'E' || PtyPair.Read(p, 1)[0] != cmd.Aggregate((byte)0x04, (c, b) => (byte)(c ^ b)))
                return;
            int count = (cmd[3] - '0') * 10 + cmd[4] - '0';
            var reply = new byte[] { 0x01, 0x50, 0x02, (byte)'E' }
                .Concat(System.Text.Encoding.ASCII.GetBytes(string.Format("{0:00}{1:00}00{2:00}", count + 1, count, 1)))
                .Concat(new byte[] { 0x03 }).ToArray();
            p.Write(new byte[] { 0x06 }, 0, 1);
            p.Write(reply.Concat(new[] { reply.Aggregate((byte)0, (c, b) => (byte)(c ^ b)) }).ToArray(), 0, reply.Length + 1);
        }

        [Fact]
        public void DispenseCountFromCassetteAndReadResult()
        {
            using (var pair = new PtyPair(Lcdm1000))
            {
                IDispenser dispenser = new PuloonLCDM1000(pair.DriverPort);
                DispenseResult[] result;
                Assert.True(dispenser.Dispense(new[] { new DispenseAction { Index = 0, Nominal = 100, Count = 3 } }, out result));
                Assert.Equal(new[] { 4, 3, 1 }, new[] { result[0].OutCount, result[0].UserCount, result[0].RejectCount });
            }
        }

        /// <summary>
        /// Stand-in Cube hopper MKII: a payout frame FF 07 01 02 00 count checksum, whose bytes sum to a
        /// multiple of 256, is answered with eight bytes that carry the paid count in byte 5.
        /// </summary>
        [Fact]
        public void HopperPaysOutRequestedCount()
        {
            using (var pair = new PtyPair(p =>
            {
                if (p.ReadByte() != 0xFF)
                    return;
                var cmd = new byte[] { 0xFF }.Concat(PtyPair.Read(p, 6)).ToArray();
                if (cmd[1] != 7 || cmd.Sum(b => b) % 256 != 0)
                    return;
                var reply = new byte[] { 0xFE, 8, 1, 2, 0, cmd[5], 0 };
                reply = reply.Concat(new[] { (byte)(256 - reply.Sum(b => b) % 256) }).ToArray();
                p.Write(reply, 0, reply.Length);
            }))
            {
                var hopper = new CubeHopperMKII(pair.DriverPort);
                Assert.Equal(3, hopper.ReturnCoins(3));
                // хоппер открывает порт с настройками хоппера, а не купюроприёмника
                Assert.Equal(DeviceType.Hopper, hopper.DT);
            }
        }
    }
}

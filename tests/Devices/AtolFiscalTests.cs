using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using devices;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// Stand-in ATOL-protocol register: ENQ/ACK, frame (STX, DLE-stuffed data, ETX, XOR), EOT,
    /// then its own ENQ, reply frame, EOT. Fiscalized, mode 1, no open check; entering a mode
    /// fails with 88h while Shift24 is set.
    /// </summary>
    internal class AtolStandIn
    {
        public readonly List<byte[]> Commands = new List<byte[]>();
        public bool Shift24;

        public void Step(SerialPort p)
        {
            if (p.ReadByte() != 0x05)
                return;
            p.Write(new byte[] { 0x06 }, 0, 1);
            if (p.ReadByte() != 0x02)
                return;
            var data = new List<byte>();
            byte crc = 0, b;
            while ((b = (byte)p.ReadByte()) != 0x03)
            {
                crc ^= b;
                if (b == 0x10)
                    crc ^= b = (byte)p.ReadByte();
                data.Add(b);
            }
            if (p.ReadByte() != (crc ^ 0x03))
                return;
            p.Write(new byte[] { 0x06 }, 0, 1);
            p.ReadByte();
            lock (Commands)
                Commands.Add(data.Skip(2).ToArray());
            p.Write(new byte[] { 0x05 }, 0, 1);
            p.ReadByte();
            var frame = Frame(Answer(data[2]));
            p.Write(frame, 0, frame.Length);
            p.ReadByte();
            p.Write(new byte[] { 0x04 }, 0, 1);
        }

        private byte[] Answer(byte command)
        {
            switch (command)
            {
                case 0xA5: return new byte[] { 0, 1, 1, 57, 0, 0, 0x03, 0x02, 0, 0x01, 0x05 }.Concat(Encoding.GetEncoding(866).GetBytes("ПАЙ VKP80K")).ToArray();
                case 0x3F: var s = new byte[30]; s[0] = (byte)'D'; s[9] = 0x01; s[17] = 0x01; return s;
                case 0x56: return new byte[] { (byte)'U', (byte)(Shift24 ? 0x88 : 0) };
                default: return new byte[] { (byte)'U', 0 };
            }
        }

        private static byte[] Frame(byte[] data)
        {
            var frame = new List<byte> { 0x02 };
            foreach (var b in data)
            {
                if (b == 0x10 || b == 0x03)
                    frame.Add(0x10);
                frame.Add(b);
            }
            frame.Add(0x03);
            frame.Add(frame.Skip(1).Aggregate((byte)0, (c, x) => (byte)(c ^ x)));
            return frame.ToArray();
        }
    }

    public class AtolFiscalTests
    {
        [Fact]
        public void SaleIsRegisteredAndShiftOver24HoursReported()
        {
            var kkm = new AtolStandIn();
            using (var pair = new PtyPair(kkm.Step))
            {
                IFiscalPrinter fr = new PayVKP80K(pair.DriverPort);
                fr.Init(false);
                Assert.Equal("ПАЙ VKP80K; Версия ПО:3.2.15", fr.Info);
                Assert.True(fr.IsFiscal && fr.OpenCheck(true) && fr.OpenCheck(false));

                kkm.Commands.Clear();
                fr.Payment(new PrintFiscalCheckParams(150.50m, 140m, "", "Оплата\r\nТел. 9990000001", 2, 1));
                Assert.Equal(0, fr.LastErrorByte);
                var enc = Encoding.GetEncoding(866);
                Assert.Equal(new[]
                {
                    new byte[] { 0x4C }.Concat(enc.GetBytes("Оплата")),
                    new byte[] { 0x4C }.Concat(enc.GetBytes("Тел. 9990000001")),
                    new byte[] { 0x52, 0, 0, 0, 0x01, 0x50, 0x50, 0, 0, 0, 0x10, 0, 2 },
                    new byte[] { 0x4A, 0, 1, 0, 0, 0x01, 0x50, 0x50 }
                }.Select(c => c.ToArray()), kkm.Commands);

                kkm.Shift24 = true;
                Assert.False(fr.OpenCheck(true));
                Assert.Equal(0x88, fr.LastErrorByte);
            }
        }
    }
}

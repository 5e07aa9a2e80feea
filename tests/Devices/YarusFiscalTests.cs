using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using devices;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// Stand-in Shtrih/Yarus-protocol register: ENQ gets NAK, a frame (STX, length, command,
    /// data, LRC) gets ACK and a reply frame (command, error 0, data). Fiscalized; the mode
    /// reported by the short status is Mode.
    /// </summary>
    internal class ShtrihStandIn
    {
        public readonly List<byte[]> Commands = new List<byte[]>();
        public byte Mode = 4;

        public void Step(SerialPort p)
        {
            if (p.ReadByte() != 0x05)
                return;
            p.Write(new byte[] { 0x15 }, 0, 1);
            if (p.ReadByte() != 0x02)
                return;
            int len = p.ReadByte();
            var body = PtyPair.Read(p, len);
            if (p.ReadByte() != body.Aggregate((byte)len, (c, x) => (byte)(c ^ x)))
                return;
            p.Write(new byte[] { 0x06 }, 0, 1);
            lock (Commands)
                Commands.Add(body);
            var data = new byte[46];
            if (body[0] == 0x10)
                data[3] = Mode;
            if (body[0] == 0x11)
                data[38] = 1;
            if (body[0] == 0xFC)
                data = new byte[] { 0, 0, 1, 0, 0xF3, 0 }.Concat(Encoding.GetEncoding(1251).GetBytes("ЯРУС-01К")).ToArray();
            var reply = new byte[] { body[0], 0 }.Concat(data).ToArray();
            var frame = new byte[] { 0x02, (byte)reply.Length }.Concat(reply).ToList();
            frame.Add(frame.Skip(1).Aggregate((byte)0, (c, x) => (byte)(c ^ x)));
            p.Write(frame.ToArray(), 0, frame.Count);
            p.ReadByte();
        }
    }

    public class YarusFiscalTests
    {
        [Fact]
        public void SaleIsRegisteredAndExpiredShiftBlocksCheck()
        {
            var kkm = new ShtrihStandIn();
            using (var pair = new PtyPair(kkm.Step))
            {
                IFiscalPrinter fr = new Yarus01K(pair.DriverPort);
                fr.Init(false);
                Assert.Equal("ЯРУС-01К", fr.Info);
                Assert.True(fr.IsFiscal && fr.OpenCheck(true) && fr.OpenCheck(false));

                kkm.Commands.Clear();
                fr.Payment(new PrintFiscalCheckParams(150.50m, 140m, "", "Оплата", 2, 1));
                Assert.Equal(new byte[] { 0x17, 0x80, 0x85 }, kkm.Commands.Select(c => c[0]).ToArray());
                Assert.Equal(new byte[] { 0x80, 1, 0, 0, 0, 0xE8, 0x03, 0, 0, 0, 0xCA, 0x3A, 0, 0, 0, 2 }, kkm.Commands[1].Take(16).ToArray());
                Assert.Equal(new byte[] { 0x85, 1, 0, 0, 0, 0xCA, 0x3A, 0, 0, 0 }, kkm.Commands[2].Take(10).ToArray());

                kkm.Mode = 3;
                Assert.False(fr.OpenCheck(true));
                Assert.Equal(3, fr.FiscalMode.Hi);
            }
        }
    }
}

using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using ClientServer;
using devices;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// Stand-in EBDS bill acceptor behind the MPOST stand-in: answers omnibus polls (idling,
    /// cassette attached; a note put in while acceptance is on is reported stacked with its
    /// index) and expanded-note queries (RUR 10, 50, 100, 500, 1000, 5000).
    /// </summary>
    internal class EbdsStandIn
    {
        public readonly List<byte> Enables = new List<byte>();
        public byte Inserted;

        public void Step(SerialPort p)
        {
            if (p.ReadByte() != 0x02)
                return;
            var rest = PtyPair.Read(p, p.ReadByte() - 2);
            byte[] body;
            if ((rest[0] & 0xF0) == 0x70)
                body = new byte[] { 0x70, 0x02, 1, 0x10, 0, 0, 1, 2, rest[5] }
                    .Concat(Encoding.ASCII.GetBytes("RUR" + new[] { "000+00", "010+00", "050+00", "100+00", "500+00", "100+01", "500+01", "000+00" }[rest[5] & 7] + "00000")).ToArray();
            else
            {
                lock (Enables) Enables.Add(rest[1]);
                byte index = rest[1] != 0 ? Inserted : (byte)0;
                if (index != 0)
                    Inserted = 0;
                body = new byte[] { (byte)(0x20 | rest[0] & 1), (byte)(index != 0 ? 0x10 : 0x01), 0x10, (byte)(index << 3), 0, 1, 2 };
            }
            var frame = new byte[] { 0x02, (byte)(body.Length + 4) }.Concat(body).Concat(new byte[] { 0x03 }).ToList();
            frame.Add(frame.Skip(1).Aggregate((byte)0, (c, x) => (byte)(c ^ x)));
            p.Write(frame.ToArray(), 0, frame.Count);
        }
    }

    public class CashFlowTests
    {
        [Fact]
        public void StackedNoteIsCreditedWithValueOfItsIndex()
        {
            var acceptor = new EbdsStandIn();
            using (var pair = new PtyPair(acceptor.Step))
            {
                var credited = new List<uint>();
                IWallet wallet = new CashFlow(pair.DriverPort, Country.RUS);
                wallet.CallBackAddFunc = (sum, coin) => { lock (credited) credited.Add(sum); };
                wallet.MustStop = false;
                var cycle = new Thread(wallet.WorkCycle);
                cycle.Start();
                for (int i = 0; i < 100 && !acceptor.Enables.Contains(0x7F); i++)
                    Thread.Sleep(50);
                acceptor.Inserted = 3;
                for (int i = 0; i < 100 && credited.Count == 0; i++)
                    Thread.Sleep(50);
                wallet.MustStop = true;
                cycle.Join(2000);
                Assert.Equal(new uint[] { 100 }, credited);
            }
        }
    }
}

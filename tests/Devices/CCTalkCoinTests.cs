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
    /// Stand-in ccTalk coin acceptor at address 2: coin ids RU100A, RU200A, RU500A, RU1K0A on
    /// channels 1..4; each inserted coin raises the event counter of "read buffered credit" (229)
    /// while the master inhibit (228) is open, and its channel leads the five buffered events.
    /// </summary>
    internal class CoinAcceptorStandIn
    {
        public readonly Queue<byte> Inserted = new Queue<byte>();
        public byte[] InhibitMask;
        private bool open;
        private byte counter = 1;
        private readonly byte[] events = new byte[10];

        /// <summary>
        /// A restart closes the master inhibit and starts the event counter again from zero
        /// </summary>
        public void Restart()
        {
            lock (Inserted)
            {
                open = false;
                counter = 0;
            }
        }

        public void Step(SerialPort p)
        {
            var head = PtyPair.Read(p, 4);
            var data = PtyPair.Read(p, head[1]);
            if (head[0] != 2 || (head.Concat(data).Sum(b => b) + PtyPair.Read(p, 1)[0]) % 256 != 0)
                return;
            var reply = new byte[0];
            switch (head[3])
            {
                case 184: reply = Encoding.ASCII.GetBytes(data[0] <= 4 ? new[] { "RU100A", "RU200A", "RU500A", "RU1K0A" }[data[0] - 1] : "......"); break;
                case 231: InhibitMask = data; break;
                case 228: open = data[0] == 1; break;
                case 229:
                    lock (Inserted)
                        while (open && Inserted.Count > 0)
                        {
                            counter++;
                            System.Array.Copy(events, 0, events, 2, 8);
                            events[0] = Inserted.Dequeue();
                        }
                    reply = new[] { counter }.Concat(events).ToArray();
                    break;
            }
            var frame = new byte[] { 1, (byte)reply.Length, 2, 0 }.Concat(reply).ToArray();
            frame = frame.Concat(new[] { (byte)(256 - frame.Sum(b => b) % 256) }).ToArray();
            p.Write(frame, 0, frame.Length);
        }
    }

    public class CCTalkCoinTests
    {
        [Fact]
        public void CoinIsReportedWithNominalFromItsId()
        {
            var acceptor = new CoinAcceptorStandIn();
            using (var pair = new PtyPair(acceptor.Step))
            {
                var device = new CoinSolveMicrocoinSP(pair.DriverPort, Country.Russia);
                var coins = new List<int>();
                ICoinSolve coinSolve = device;
                coinSolve.OnGetCoin = (s, e) => { lock (coins) coins.Add(((CoinSolveEventArgsEx)e).Value); };
                Assert.True(device.GetCoinValues() && device.Init() && device.Activate());
                Assert.Equal(new byte[] { 0x0F, 0x00 }, acceptor.InhibitMask);

                coinSolve.MustStop = false;
                var cycle = new Thread(coinSolve.WorkCycle);
                cycle.Start();
                lock (acceptor.Inserted)
                    acceptor.Inserted.Enqueue(4);
                for (int i = 0; i < 100 && coins.Count == 0; i++)
                    Thread.Sleep(50);
                Assert.True(device.DesActivate());
                cycle.Join(2000);
                Assert.Equal(new[] { 10 }, coins);
            }
        }

        /// <summary>
        /// Two coins inserted between two polls are both credited, and so is a coin after the device
        /// restarts while acceptance is on.
        /// </summary>
        [Fact]
        public void CoinsBetweenTwoPollsAndAfterARestartAreAllCredited()
        {
            var acceptor = new CoinAcceptorStandIn();
            using (var pair = new PtyPair(acceptor.Step))
            {
                var device = new CoinSolveMicrocoinSP(pair.DriverPort, Country.Russia);
                var coins = new List<int>();
                ICoinSolve coinSolve = device;
                coinSolve.OnGetCoin = (s, e) => { lock (coins) coins.Add(((CoinSolveEventArgsEx)e).Value); };
                Assert.True(device.GetCoinValues() && device.Init() && device.Activate());

                lock (acceptor.Inserted)
                {
                    acceptor.Inserted.Enqueue(4);
                    acceptor.Inserted.Enqueue(2);
                }
                coinSolve.MustStop = false;
                var cycle = new Thread(coinSolve.WorkCycle);
                cycle.Start();
                for (int i = 0; i < 100 && coins.Sum() < 12; i++)
                    Thread.Sleep(50);
                Assert.Equal(12, coins.Sum());

                acceptor.Restart();
                // the coin goes in once the cycle has seen the restart (a poll every 200 ms)
                Thread.Sleep(1000);
                lock (acceptor.Inserted)
                    acceptor.Inserted.Enqueue(1);
                for (int i = 0; i < 60 && coins.Sum() < 13; i++)
                    Thread.Sleep(50);
                Assert.True(device.DesActivate());
                cycle.Join(2000);
                Assert.Equal(13, coins.Sum());
            }
        }
    }
}

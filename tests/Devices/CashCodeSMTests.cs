using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using devices;
using Xunit;

namespace Tests.Devices
{
    /// <summary>
    /// Stand-in CCNet bill validator (SYNC 02, address 03, length, command, data, CRC 8408h):
    /// bill table 2 = 10, 3 = 50, 4 = 100 RUS; inserted notes go to escrow while enabled,
    /// STACK stacks the note, RETURN gives it back.
    /// </summary>
    internal class CCNetStandIn
    {
        public readonly Queue<byte> Inserted = new Queue<byte>();
        public readonly List<byte[]> Enables = new List<byte[]>();
        public readonly List<byte> Returned = new List<byte>();
        private bool enabled;
        private byte[] state = { 0x19 };

        public void Step(SerialPort p)
        {
            if (p.ReadByte() != 0x02)
                return;
            var head = new byte[] { 0x02 }.Concat(PtyPair.Read(p, 2)).ToArray();
            var frame = head.Concat(PtyPair.Read(p, head[2] - 3)).ToArray();
            var body = frame.Skip(3).Take(frame.Length - 5).ToArray();
            if (!Frame(body).SequenceEqual(frame))
                return;
            byte[] reply = { 0x00 };
            switch (body[0])
            {
                case 0x00: return;
                case 0x41:
                    reply = new byte[120];
                    new byte[] { 1, 0x52, 0x55, 0x53, 1, 5, 0x52, 0x55, 0x53, 1, 1, 0x52, 0x55, 0x53, 2 }.CopyTo(reply, 10);
                    break;
                case 0x34:
                    Enables.Add(body.Skip(1).ToArray());
                    enabled = body[1] != 0;
                    break;
                case 0x35:
                    state = new byte[] { 0x81, state[1] };
                    break;
                case 0x36:
                    Returned.Add(state[1]);
                    state = new byte[] { 0x14 };
                    break;
                case 0x33:
                    reply = state;
                    if (state[0] == 0x81)
                        state = new byte[] { 0x14 };
                    else if (state[0] != 0x80)
                        state = !enabled ? new byte[] { 0x19 } : Inserted.Count > 0 ? new byte[] { 0x80, Inserted.Dequeue() } : new byte[] { 0x14 };
                    break;
            }
            var answer = Frame(reply);
            p.Write(answer, 0, answer.Length);
        }

        private static byte[] Frame(byte[] body)
        {
            var frame = new List<byte> { 0x02, 0x03, (byte)(body.Length + 5) };
            frame.AddRange(body);
            ushort crc = 0;
            foreach (var b in frame)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0x8408) : (ushort)(crc >> 1);
            }
            frame.Add((byte)crc);
            frame.Add((byte)(crc >> 8));
            return frame.ToArray();
        }
    }

    public class CashCodeSMTests
    {
        [Fact]
        public void InsertedNoteIsCreditedWithItsNominalAndRefusedOneReturned()
        {
            var validator = new CCNetStandIn();
            using (var pair = new PtyPair(validator.Step))
            {
                var credited = new List<uint>();
                IWallet wallet = new CashCodeSM(pair.DriverPort);
                wallet.CallBackAddFunc = (sum, coin) => { lock (credited) credited.Add(sum); };
                wallet.IfBillCanBeAccepted = sum => sum != 50;
                validator.Inserted.Enqueue(3);
                validator.Inserted.Enqueue(4);
                wallet.MustStop = false;
                Assert.True(wallet.Activate());
                var cycle = new Thread(wallet.WorkCycle);
                cycle.Start();
                for (int i = 0; i < 100 && credited.Count == 0; i++)
                    Thread.Sleep(50);
                wallet.MustStop = true;
                cycle.Join(2000);
                wallet.DesActivate();

                Assert.Equal(new uint[] { 100 }, credited);
                Assert.Equal(new byte[] { 3 }, validator.Returned);
                Assert.Equal(new[] { new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, new byte[6] }, validator.Enables);
            }
        }
    }
}

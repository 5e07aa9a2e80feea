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
        /// <summary>Firmware blocks received by DOWNLOAD (50h); blocks from RefuseBlock on get an invalid-command answer</summary>
        public readonly List<byte[]> Downloaded = new List<byte[]>();
        public int RefuseBlock = int.MaxValue;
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
                case 0x50:
                    if ((body[1] << 8 | body[2]) >= RefuseBlock)
                        reply = new byte[] { 0x30 };
                    else
                        Downloaded.Add(body.Skip(3).ToArray());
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
        public void FirmwareFromIntelHexIsWrittenBlockByBlockAndRefusalStopsIt()
        {
            string hex = System.IO.Path.GetTempFileName();
            // 130 bytes at 0000h (two 128-byte blocks, the second padded with FFh), then end of file
            var lines = new List<string>();
            for (int a = 0; a < 130; a += 10)
            {
                byte[] rec = new byte[] { 10, (byte)(a >> 8), (byte)a, 0 }.Concat(Enumerable.Range(a, 10).Select(x => (byte)x)).ToArray();
                lines.Add(":" + string.Concat(rec.Concat(new[] { (byte)(-rec.Sum(b => b) & 0xFF) }).Select(b => b.ToString("X2"))));
            }
            lines.Add(":00000001FF");
            System.IO.File.WriteAllLines(hex, lines);
            var fw = new pelranix.Firmware.Firmware_CashCode(hex);
            fw.Compile();
            Assert.True(fw.IsOk);
            Assert.Equal(2, fw.DataSegments.Count);

            var validator = new CCNetStandIn();
            using (var pair = new PtyPair(validator.Step))
            {
                var wallet = new CashCodeSM(pair.DriverPort);
                wallet.MakeUpdate(fw.DataSegments);
                Assert.True(wallet.isSuccessDownload);
                Assert.Equal(Enumerable.Range(0, 130).Select(x => (byte)x).Concat(Enumerable.Repeat((byte)0xFF, 126)), validator.Downloaded.SelectMany(b => b));

                validator.RefuseBlock = 1;
                Assert.Throws<pelranix.Firmware.FirmwareException>(() => wallet.MakeUpdate(fw.DataSegments));
                Assert.False(wallet.isSuccessDownload);
            }
            System.IO.File.WriteAllLines(hex, new[] { ":0100000041BF" });
            Assert.Throws<pelranix.Firmware.FirmwareException>(() => new pelranix.Firmware.Firmware_CashCode(hex).Compile());
        }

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

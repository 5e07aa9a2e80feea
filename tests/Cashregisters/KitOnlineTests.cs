using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;
using Cashregisters.TerminalFA.Types;
using Common.Cashregisters;
using devices;
using Tests.Devices;
using Xunit;

namespace Tests.Cashregisters
{
    /// <summary>
    /// Stand-in online register: answers the Terminal-FA frames (B6 29, length, command, data,
    /// CRC-16/CCITT) with the replies the driver reads; a frame with a bad CRC gets no answer.
    /// </summary>
    internal class TerminalFAStandIn
    {
        public readonly List<byte[]> Requests = new List<byte[]>();
        public KitCommand? FailCommand;
        public KitCommand? BadFrameCommand;
        private bool session;

        public void Step(SerialPort p)
        {
            if (p.ReadByte() != 0xB6 || p.ReadByte() != 0x29)
                return;
            var len = PtyPair.Read(p, 2);
            var body = PtyPair.Read(p, len[0] << 8 | len[1]);
            if (!Crc(len.Concat(body)).SequenceEqual(PtyPair.Read(p, 2)))
                return;
            Requests.Add(body);
            var reply = Answer((KitCommand)body[0]);
            var head = new byte[] { (byte)(reply.Length >> 8), (byte)reply.Length };
            var frame = new byte[] { 0xB6, 0x29 }.Concat(head).Concat(reply).Concat(Crc(head.Concat(reply))).ToArray();
            if ((KitCommand)body[0] == BadFrameCommand)
                frame[frame.Length - 1] ^= 0xFF;
            p.Write(frame, 0, frame.Length);
        }

        private byte[] Answer(KitCommand cmd)
        {
            if (cmd == FailCommand)
                return new byte[] { 1, (byte)ErrorCode.FiscalStorageNoConnect };
            var r = new byte[40];
            switch (cmd)
            {
                case KitCommand.GetFiscalStorageState:
                    r[1] = 3;
                    r[4] = (byte)(session ? 1 : 0);
                    Encoding.ASCII.GetBytes("9999078900012345").CopyTo(r, 11);
                    break;
                case KitCommand.RegistrationParameters:
                    Encoding.ASCII.GetBytes("0000000001000123    7700000000  ").CopyTo(r, 1);
                    r[34] = 1;
                    r[35] = 4;
                    break;
                case KitCommand.GetStatus:
                    Encoding.ASCII.GetBytes("000000000001").CopyTo(r, 1);
                    new byte[] { 26, 12, 14, 10, 30, 0, 1 }.CopyTo(r, 13);
                    break;
                case KitCommand.OpenSession:
                    session = true;
                    break;
            }
            return r;
        }

        private static byte[] Crc(IEnumerable<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (var b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }
    }

    public class KitOnlineTests
    {
        [Fact]
        public void InitializeOpenSessionCheckAndStatus()
        {
            var kkt = new TerminalFAStandIn();
            using (var pair = new PtyPair(kkt.Step))
            {
                IOnlineFiscal54 online = new Kit_Online(pair.DriverPort);
                Assert.Equal(CashregisterStateEnum.Normal, online.Initialize());
                Assert.True(online.IsFiscalized);
                Assert.Equal("RNM=0000000001000123;FN=9999078900012345", online.GetFiscalInformation());

                Assert.Equal(CashregisterStateEnum.Succeded, online.Validate());
                Assert.Contains(kkt.Requests, r => r[0] == (byte)KitCommand.OpenSession);

                kkt.Requests.Clear();
                online.Check(new List<CalculationSubject> { new CalculationSubject { SubjectName = "Оплата связи", Sum = 150.5 } }, "Спасибо", 0, 0);
                Assert.Equal(new[] { KitCommand.BeginCheck, KitCommand.CheckPosition, KitCommand.AgentData, KitCommand.PaymentData, KitCommand.Check },
                    kkt.Requests.Select(r => (KitCommand)r[0]).ToArray());
                var enc = Encoding.GetEncoding(866);
                Assert.Contains("Оплата связи", enc.GetString(kkt.Requests[1]));
                Assert.Equal(new byte[] { (byte)KitCommand.Check, 1, 0xCA, 0x3A, 0, 0, 0 }.Concat(enc.GetBytes("Спасибо")), kkt.Requests[4]);

                Assert.Equal(CashregisterStateEnum.Succeded, online.GetCashregisterStatus());
            }
        }

        [Fact]
        public void DeviceErrorBecomesCashregisterException()
        {
            var kkt = new TerminalFAStandIn { FailCommand = KitCommand.GetStatus };
            using (var pair = new PtyPair(kkt.Step))
            {
                var online = new Kit_Online(pair.DriverPort);
                online.Initialize();
                var ex = Assert.Throws<CashregisterException>(() => online.GetCashregisterStatus());
                Assert.Equal(CashregisterStateEnum.FNError, ex.State);
                Assert.Equal("Нет связи с ФН", ex.Message);
            }
        }

        [Fact]
        public void BadReplyAfterBeginCheckIsNoAnswer()
        {
            var kkt = new TerminalFAStandIn();
            using (var pair = new PtyPair(kkt.Step))
            {
                var online = new Kit_Online(pair.DriverPort);
                online.Initialize();
                Assert.Equal(CashregisterStateEnum.Succeded, online.Validate());

                kkt.BadFrameCommand = KitCommand.PaymentData;
                var ex = Assert.Throws<CashregisterException>(() => online.Check(new List<CalculationSubject> { new CalculationSubject { SubjectName = "Оплата связи", Sum = 150.5 } }, "Спасибо", 0, 0));
                Assert.Equal(CashregisterStateEnum.NoAnswer, ex.State);

                kkt.BadFrameCommand = KitCommand.BeginCheck;
                Assert.Equal(CashregisterStateEnum.NoAnswer, online.Validate());
            }
        }
    }
}

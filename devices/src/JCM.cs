using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using devices.HardBinding;

namespace devices
{
    /// <summary>
    /// Купюроприемник JCM, протокол ID-003 (9600 8E1). Кадр: SYNC FCh, длина всего кадра, команда,
    /// данные, CRC16 (полином 8408h, младший байт первым). Купюра в эскроу укладывается командой
    /// STACK-1, зачисляется по VEND VALID, на который контроллер отвечает ACK.
    /// </summary>
    public class JCM : ComPortDevice, IWallet
    {
        private const byte SYNC = 0xFC;
        private const byte STATUS_REQUEST = 0x11, RESET = 0x40, STACK_1 = 0x41, RETURN = 0x43, ACK = 0x50, CURRENCY_ASSIGN = 0x8A, INHIBIT = 0xC3;
        private const byte ENABLE = 0x11, ACCEPTING = 0x12, ESCROW = 0x13, STACKING = 0x14, VEND_VALID = 0x15, STACKED = 0x16, DISABLE = 0x1A,
            STACKER_FULL = 0x43, STACKER_OPEN = 0x44, ACCEPTOR_JAM = 0x45, STACKER_JAM = 0x46;

        /// <summary>
        /// Номинал по коду купюры в эскроу (из ответа на запрос назначения валют)
        /// </summary>
        private Dictionary<byte, uint> nominals;
        private byte state;
        private uint escrowValue;

        public JCM(string portName, PortSettings settings = null)
            : base(portName, DeviceType.ICTWallet, true)
        {
            CPort.ReadTimeout = 500;
            if (settings != null)
                PortSettingsSetter.SetPortSettings(CPort, settings);
        }

        #region IWallet

        public EventHandler OnChangeStatusEvent { get; set; }
        public AddToSumm CallBackAddFunc { get; set; }
        public SummForTest CallBackTestFunc { get; set; }
        public BillCanBeAccepted IfBillCanBeAccepted { get; set; }
        public bool MustStop { get; set; }
        public bool IsBusy { get { return state == ACCEPTING || state == ESCROW || state == STACKING || state == VEND_VALID; } }
        public byte[] Buffer { get; set; }
        public WalletType WT { get { return WalletType.JCM; } }

        public bool Activate()
        {
            if (nominals == null)
                nominals = ReadCurrencyAssign();
            var r = Exchange(INHIBIT, 0);
            return nominals != null && r != null && r[0] == INHIBIT;
        }

        public void DesActivate()
        {
            Exchange(INHIBIT, 1);
        }

        public void WorkCycle()
        {
            while (!MustStop)
            {
                Poll(true);
                Thread.Sleep(100);
            }
        }

        public void Reset()
        {
            Exchange(RESET);
        }

        public void Return()
        {
            Exchange(RETURN);
        }

        #endregion

        public bool StopCycle { get; set; }

        public bool CasseteIsDrop { get; private set; }

        public void StartCycle()
        {
            StopCycle = false;
            while (!StopCycle)
            {
                Poll(false);
                Thread.Sleep(500);
            }
        }

        private void Poll(bool accept)
        {
            var r = Exchange(STATUS_REQUEST);
            if (r == null || r.Length == 0)
                return;
            var prev = state;
            state = r[0];
            CasseteIsDrop = state == STACKER_OPEN;
            if (accept && state == ESCROW)
            {
                escrowValue = r.Length > 1 && nominals != null && nominals.ContainsKey(r[1]) ? nominals[r[1]] : 0;
                Exchange(escrowValue > 0 && (IfBillCanBeAccepted == null || IfBillCanBeAccepted(escrowValue)) ? STACK_1 : RETURN);
            }
            if (state == VEND_VALID)
            {
                Send(ACK);
                if (accept && escrowValue > 0 && CallBackAddFunc != null)
                    CallBackAddFunc(escrowValue, false);
                escrowValue = 0;
            }
            if (state != prev && OnChangeStatusEvent != null)
                OnChangeStatusEvent(this, new EventArgsValidator(ToValidatorState(state), ToValidatorState(prev)));
        }

        private static ValidatorState ToValidatorState(byte s)
        {
            switch (s)
            {
                case ENABLE: return ValidatorState.Idling;
                case ACCEPTING:
                case ESCROW: return ValidatorState.Accepting;
                case STACKING:
                case VEND_VALID:
                case STACKED: return ValidatorState.Stacking;
                case DISABLE: return ValidatorState.UnitDisabled;
                case ACCEPTOR_JAM:
                case STACKER_JAM: return ValidatorState.BILL_STUCK;
                case STACKER_FULL: return ValidatorState.CasssetteFull;
                case STACKER_OPEN: return ValidatorState.CassetteOutOfPosition;
                default: return ValidatorState.Error;
            }
        }

        /// <summary>
        /// Записи по 4 байта: код купюры, код страны, цифра, степень десяти
        /// </summary>
        private Dictionary<byte, uint> ReadCurrencyAssign()
        {
            var r = Exchange(CURRENCY_ASSIGN);
            if (r == null || r[0] != CURRENCY_ASSIGN)
                return null;
            var table = new Dictionary<byte, uint>();
            for (int i = 1; i + 3 < r.Length; i += 4)
                table[r[i]] = (uint)(r[i + 2] * Math.Pow(10, r[i + 3]));
            return table;
        }

        private void Send(byte command, params byte[] data)
        {
            var frame = Frame(new[] { command }.Concat(data).ToArray());
            Write(frame);
        }

        private byte[] Exchange(byte command, params byte[] data)
        {
            lock (CPort)
            {
                try
                {
                    CPort.DiscardInBuffer();
                    Send(command, data);
                    while (CPort.ReadByte() != SYNC) { }
                    int len = CPort.ReadByte();
                    var frame = new byte[len];
                    frame[0] = SYNC;
                    frame[1] = (byte)len;
                    for (int i = 2; i < len; i++)
                        frame[i] = (byte)CPort.ReadByte();
                    var body = frame.Skip(2).Take(len - 4).ToArray();
                    return Frame(body).SequenceEqual(frame) ? Buffer = body : null;
                }
                catch (TimeoutException)
                {
                    return null;
                }
            }
        }

        private static byte[] Frame(byte[] body)
        {
            var frame = new List<byte> { SYNC, (byte)(body.Length + 4) };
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
}

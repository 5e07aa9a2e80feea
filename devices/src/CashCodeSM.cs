using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using devices.HardBinding;

namespace devices
{
    /// <summary>
    /// Купюроприемник CashCode SM, протокол CCNet (9600 8N1). Кадр: SYNC 02h, адрес 03h,
    /// длина всего кадра, команда, данные, CRC16 (полином 8408h, младший байт первым).
    /// На каждый ответ с данными контроллер отвечает ACK.
    /// </summary>
    public class CashCodeSM : ComPortDevice, IWallet
    {
        private const byte SYNC = 0x02, ADR = 0x03;
        private const byte ACK = 0x00, RESET = 0x30, POLL = 0x33, ENABLE_BILL_TYPES = 0x34, STACK = 0x35, RETURN = 0x36, GET_BILL_TABLE = 0x41, DOWNLOAD = 0x50;

        /// <summary>
        /// Номиналы по типам купюр из таблицы купюр валидатора
        /// </summary>
        private uint[] nominals;
        private CCNetState state;
        private bool isBusy;

        public CashCodeSM(string portName, PortSettings settings = null)
            : base(portName, DeviceType.Cim, true)
        {
            if (settings != null)
                PortSettingsSetter.SetPortSettings(CPort, settings);
        }

        #region IWallet

        public EventHandler OnChangeStatusEvent { get; set; }
        public AddToSumm CallBackAddFunc { get; set; }
        public SummForTest CallBackTestFunc { get; set; }
        public BillCanBeAccepted IfBillCanBeAccepted { get; set; }
        public bool MustStop { get; set; }
        public bool IsBusy { get { return isBusy; } }
        public byte[] Buffer { get; set; }
        public WalletType WT { get { return WalletType.CashCode; } }

        /// <summary>
        /// Читает таблицу купюр (один раз) и разрешает приём всех купюр с удержанием в эскроу
        /// </summary>
        public bool Activate()
        {
            if (nominals == null)
                nominals = ReadBillTable();
            var r = Exchange(ENABLE_BILL_TYPES, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            return nominals != null && r != null && r[0] == ACK;
        }

        public void DesActivate()
        {
            Exchange(ENABLE_BILL_TYPES, 0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Опрос, пока не выставлен MustStop: купюра в эскроу укладывается, если её можно принять
        /// (иначе возвращается), уложенная купюра зачисляется через CallBackAddFunc
        /// </summary>
        public void WorkCycle()
        {
            while (!MustStop)
            {
                Poll(true);
                Thread.Sleep(100);
            }
            isBusy = false;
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

        /// <summary>
        /// Выставляется, чтобы остановить StartCycle
        /// </summary>
        public bool StopCycle { get; set; }

        /// <summary>
        /// Кассета снята
        /// </summary>
        public bool CasseteIsDrop { get; private set; }

        /// <summary>
        /// Опрос без приёма купюр (вне страниц оплаты): следит за состоянием, пока не выставлен StopCycle
        /// </summary>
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
            var r = Exchange(POLL);
            if (r == null || r.Length == 0)
                return;
            var prev = state;
            state = (CCNetState)r[0];
            uint value = r.Length > 1 && nominals != null && r[1] < nominals.Length ? nominals[r[1]] : 0;
            CasseteIsDrop = state == CCNetState.DROP_CASSETE;
            isBusy = state == CCNetState.ACCEPTING || state == CCNetState.ESCROW || state == CCNetState.STACKING;

            if (accept && state == CCNetState.ESCROW)
                Exchange(value > 0 && (IfBillCanBeAccepted == null || IfBillCanBeAccepted(value)) ? STACK : RETURN);
            if (accept && state == CCNetState.STACKED && prev != CCNetState.STACKED && value > 0 && CallBackAddFunc != null)
                CallBackAddFunc(value, false);
            if (state != prev && OnChangeStatusEvent != null)
                OnChangeStatusEvent(this, new EventArgsValidator(ToValidatorState(state), ToValidatorState(prev)));
        }

        private static ValidatorState ToValidatorState(CCNetState s)
        {
            switch (s)
            {
                case CCNetState.IDLING: return ValidatorState.Idling;
                case CCNetState.ACCEPTING:
                case CCNetState.ESCROW: return ValidatorState.Accepting;
                case CCNetState.STACKING:
                case CCNetState.STACKED: return ValidatorState.Stacking;
                case CCNetState.DISABLED: return ValidatorState.UnitDisabled;
                case CCNetState.JAM_ACCEPTOR:
                case CCNetState.JAM_STACKER: return ValidatorState.BILL_STUCK;
                case CCNetState.CASSETE_FULL: return ValidatorState.CasssetteFull;
                case CCNetState.DROP_CASSETE: return ValidatorState.CassetteOutOfPosition;
                case CCNetState.POWER_UP:
                case CCNetState.INITIALIZE: return ValidatorState.DeviceBusy;
                default: return ValidatorState.Error;
            }
        }

        /// <summary>
        /// 24 записи по 5 байт: цифра, код страны (3 символа), степень десяти (бит 7 - отрицательная)
        /// </summary>
        private uint[] ReadBillTable()
        {
            var r = Exchange(GET_BILL_TABLE);
            if (r == null || r.Length < 120)
                return null;
            var table = new uint[24];
            for (int i = 0; i < 24; i++)
            {
                int exp = r[i * 5 + 4];
                table[i] = (exp & 0x80) != 0 ? (uint)(r[i * 5] / Math.Pow(10, exp & 0x7F)) : (uint)(r[i * 5] * Math.Pow(10, exp));
            }
            return table;
        }

        /// <summary>Прошивка записана полностью</summary>
        public bool isSuccessDownload { get; private set; }

        /// <summary>
        /// Запись прошивки: каждый блок командой DOWNLOAD (номер блока, 2 байта, старший первым, и данные);
        /// валидатор подтверждает блок ACK. Нет ответа или отказ - FirmwareException, запись прерывается.
        /// </summary>
        public void MakeUpdate(List<byte[]> segments)
        {
            isSuccessDownload = false;
            for (int i = 0; i < segments.Count; i++)
            {
                byte[] r = Exchange(DOWNLOAD, new[] { (byte)(i >> 8), (byte)i }.Concat(segments[i]).ToArray());
                if (r == null || r.Length != 1 || r[0] != ACK)
                    throw new pelranix.Firmware.FirmwareException("Валидатор не принял блок " + i + " прошивки");
            }
            Exchange(RESET);
            isSuccessDownload = true;
        }

        /// <summary>
        /// Команда и ответ (данные ответа без заголовка и CRC); null - нет ответа или неверный CRC
        /// </summary>
        private byte[] Exchange(byte command, params byte[] data)
        {
            lock (CPort)
            {
                try
                {
                    CPort.DiscardInBuffer();
                    Write(Frame(new[] { command }.Concat(data).ToArray()));
                    var head = new byte[3];
                    while ((head[0] = (byte)CPort.ReadByte()) != SYNC) { }
                    head[1] = (byte)CPort.ReadByte();
                    head[2] = (byte)CPort.ReadByte();
                    var frame = new byte[head[2]];
                    head.CopyTo(frame, 0);
                    for (int i = 3; i < frame.Length; i++)
                        frame[i] = (byte)CPort.ReadByte();
                    var body = frame.Skip(3).Take(frame.Length - 5).ToArray();
                    if (!Frame(body).SequenceEqual(frame))
                        return null;
                    if (body.Length != 1 || (body[0] != ACK && body[0] != 0xFF))
                        Write(Frame(new[] { ACK }));
                    return Buffer = body;
                }
                catch (TimeoutException)
                {
                    return null;
                }
            }
        }

        private static byte[] Frame(byte[] body)
        {
            var frame = new List<byte> { SYNC, ADR, (byte)(body.Length + 5) };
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

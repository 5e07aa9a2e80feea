using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace devices
{
    /// <summary>
    /// Фискальные регистраторы семейства Штрих/Ярус. Кадр: STX, длина, команда, данные,
    /// LRC = XOR длины, команды и данных. Обмен: ENQ; NAK - устройство готово (ACK - есть
    /// неотправленный ответ, он вычитывается); кадр/ACK; ответ (команда, код ошибки, данные)/ACK.
    /// Режим ККМ: 2 - смена открыта, 3 - смена больше 24 часов, 4 - смена закрыта, 8 - открыт документ.
    /// </summary>
    public class BaseYarusDevice : ComPortDevice, IFiscalPrinter
    {
        private const byte STX = 0x02, ENQ = 0x05, ACK = 0x06, NAK = 0x15;
        private const int TIMEOUT = 5000;

        private static readonly Encoding enc = Encoding.GetEncoding(1251);

        /// <summary>
        /// Пароль оператора (1) и администратора (30)
        /// </summary>
        private static readonly byte[] OPERATOR = { 1, 0, 0, 0 }, ADMIN = { 30, 0, 0, 0 };

        /// <summary>
        /// Код модели; общий для всех экземпляров, задаёт его последний созданный
        /// </summary>
        public static byte DeviceCode;

        protected bool m_NeedFeed = true;
        protected bool m_NeedThrowCheck;
        protected byte m_last_err_byte;
        protected string m_last_err_msg = string.Empty;

        private byte[] lastData;

        public BaseYarusDevice(string portName)
            : base(portName, DeviceType.Printer, true)
        {
        }

        /// <summary>
        /// Отправляет готовый кадр (req) и читает ответ; data - данные ответа после кода ошибки
        /// </summary>
        public static bool ExecuteCommand(SerialPort sp, byte[] req, out byte[] data, out byte errByte, out string errMsg, int timeoutMs)
        {
            data = null;
            errByte = 0xFF;
            errMsg = "Нет ответа от ККМ";
            int timeout = sp.ReadTimeout;
            try
            {
                sp.ReadTimeout = timeoutMs;
                sp.DiscardInBuffer();
                sp.Write(new[] { ENQ }, 0, 1);
                int b = sp.ReadByte();
                if (b == ACK)
                {
                    ReadFrame(sp);
                    sp.Write(new[] { ACK }, 0, 1);
                }
                else if (b != NAK)
                    return false;

                sp.Write(req, 0, req.Length);
                if (sp.ReadByte() != ACK)
                    return false;
                var body = ReadFrame(sp);
                sp.Write(new[] { ACK }, 0, 1);
                if (body == null || body.Length < 2)
                    return false;
                errByte = body[1];
                data = body.Skip(2).ToArray();
                errMsg = errByte == 0 ? string.Empty : FiscalHelper.KKMErrors.ContainsKey(errByte) ? FiscalHelper.KKMErrors[errByte] : string.Format("Ошибка ККМ 0x{0:X2}", errByte);
                return errByte == 0;
            }
            catch (TimeoutException)
            {
                return false;
            }
            finally
            {
                sp.ReadTimeout = timeout;
            }
        }

        /// <summary>
        /// Тело кадра (команда, код ошибки, данные); при неверном LRC - null
        /// </summary>
        private static byte[] ReadFrame(SerialPort sp)
        {
            while (sp.ReadByte() != STX) { }
            int len = sp.ReadByte();
            var body = new byte[len];
            for (int i = 0; i < len; i++)
                body[i] = (byte)sp.ReadByte();
            byte lrc = body.Aggregate((byte)len, (c, x) => (byte)(c ^ x));
            return sp.ReadByte() == lrc ? body : null;
        }

        private static byte[] BuildFrame(byte command, params byte[][] parts)
        {
            var body = new List<byte> { command };
            foreach (var p in parts)
                body.AddRange(p);
            var frame = new List<byte> { STX, (byte)body.Count };
            frame.AddRange(body);
            frame.Add(frame.Skip(1).Aggregate((byte)0, (c, x) => (byte)(c ^ x)));
            return frame.ToArray();
        }

        /// <summary>
        /// Опознание: запрос типа устройства (FCh); about - название модели
        /// </summary>
        public static bool RecognizeDevice(SerialPort sp, out string about)
        {
            about = string.Empty;
            byte[] data;
            byte err;
            string msg;
            try
            {
                if (!sp.IsOpen)
                    sp.Open();
            }
            catch
            {
                return false;
            }
            if (!ExecuteCommand(sp, BuildFrame(0xFC), out data, out err, out msg, 1000) || data.Length < 6)
                return false;
            about = enc.GetString(data, 6, data.Length - 6);
            return true;
        }

        public static bool ItsYou(SerialPort sp, out string about)
        {
            return RecognizeDevice(sp, out about);
        }

        protected bool Execute(byte command, params byte[][] parts)
        {
            bool ok = ExecuteCommand(CPort, BuildFrame(command, parts), out lastData, out m_last_err_byte, out m_last_err_msg, TIMEOUT);
            if (OnChangeFiscalPrinterStatus != null)
                OnChangeFiscalPrinterStatus(this, new EventArgsFiscalYarus(FiscalMode, m_last_err_byte, m_last_err_msg));
            return ok;
        }

        /// <summary>
        /// Короткий запрос состояния (10h): режим - байт 3, подрежим - байт 4 данных
        /// </summary>
        private FiscalMode QueryMode()
        {
            byte[] data;
            byte err;
            string msg;
            if (!ExecuteCommand(CPort, BuildFrame(0x10, OPERATOR), out data, out err, out msg, TIMEOUT) || data.Length < 5)
                return new FiscalMode();
            return new FiscalMode { Hi = data[3] & 0x0F, Lo = data[4] };
        }

        private static byte[] Text40(string text)
        {
            var b = new byte[40];
            var t = enc.GetBytes(text ?? string.Empty);
            Array.Copy(t, b, Math.Min(t.Length, 40));
            return b;
        }

        private bool PrintLine(string line)
        {
            return Execute(0x17, OPERATOR, new byte[] { 2 }, Text40(line));
        }

        #region IFiscalPrinter

        /// <summary>
        /// Фискализирована, если по полному запросу состояния (11h) число регистраций больше нуля
        /// </summary>
        public bool IsFiscal
        {
            get { return Execute(0x11, OPERATOR) && lastData.Length > 38 && lastData[38] > 0; }
        }

        public bool IsOpenCheck { get { return FiscalMode.Hi == 8; } }

        public string Info { get; private set; }

        public int ZBufferLength { get { return 0; } }

        public bool UseZReportBuffer { get; set; }

        public FiscalPrinterEventHandler OnChangeFiscalPrinterStatus { get; set; }

        public PrinterEventHandler OnChangePrinterStatus { get; set; }

        public byte LastErrorByte { get { return m_last_err_byte; } }

        public string LastErrorMessage { get { return m_last_err_msg; } }

        public FiscalMode FiscalMode { get { return QueryMode(); } }

        public void Init(bool WinClient)
        {
            string about;
            if (RecognizeDevice(CPort, out about))
                Info = about;
        }

        /// <summary>
        /// Продолжает печать, прерванную отсутствием бумаги (подрежим 3)
        /// </summary>
        public bool ResetLastMode()
        {
            return FiscalMode.Lo != 3 || Execute(0xB0, OPERATOR);
        }

        /// <summary>
        /// test - проверка, что смена в рабочем режиме (2 или 4); иначе открыть чек продажи (8Dh)
        /// </summary>
        public bool OpenCheck(bool test)
        {
            if (!test)
                return Execute(0x8D, OPERATOR, new byte[] { 0 });
            var mode = FiscalMode.Hi;
            return mode == 2 || mode == 4;
        }

        public bool CancelCheck()
        {
            return Execute(0x88, OPERATOR);
        }

        /// <summary>
        /// Закрытие чека (85h) без внесённой суммы
        /// </summary>
        public bool CloseCheck()
        {
            return Execute(0x85, OPERATOR, new byte[5 * 4 + 2 + 4], Text40(string.Empty));
        }

        /// <summary>
        /// Текст чека, продажа (80h) на AmountFrom в отдел Section, закрытие чека наличными
        /// </summary>
        public void Payment(PrintFiscalCheckParams data)
        {
            foreach (var line in (data.CheckBody ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                if (!PrintLine(line))
                    return;
            var qty = BitConverter.GetBytes((long)data.Count * 1000).Take(5).ToArray();
            if (!Execute(0x80, OPERATOR, qty, FiscalHelper.DecimalToYarusMoney(data.AmountFrom), new[] { (byte)data.Section }, new byte[4], Text40(string.Empty)))
                return;
            Execute(0x85, OPERATOR, FiscalHelper.DecimalToYarusMoney(data.AllPaymentSumm > 0 ? data.AllPaymentSumm : data.AmountFrom), new byte[5 * 3 + 2 + 4], Text40(string.Empty));
        }

        /// <summary>
        /// Суточный отчёт без гашения (40h)
        /// </summary>
        public bool XReport()
        {
            return Execute(0x40, ADMIN);
        }

        /// <summary>
        /// Суточный отчёт с гашением (41h), при UseZReportBuffer - в буфер (C6h)
        /// </summary>
        public bool ZReport()
        {
            return Execute(UseZReportBuffer ? (byte)0xC6 : (byte)0x41, ADMIN);
        }

        public bool SetZReportBuffer(bool useBuffer)
        {
            UseZReportBuffer = useBuffer;
            return true;
        }

        #endregion

        /// <summary>
        /// Печать текста на чековой ленте, прогон (если нужен) и отрезка
        /// </summary>
        public void Print(string text)
        {
            foreach (var line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                PrintLine(line);
            if (m_NeedFeed)
                Execute(0x29, OPERATOR, new byte[] { 2, 5 });
            Execute(0x25, OPERATOR, new byte[] { 0 });
        }
    }
}

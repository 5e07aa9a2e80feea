using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace devices
{
    /// <summary>
    /// Фискальные регистраторы семейства АТОЛ (FPrint, Felix, Меркурий, Пай-Киоск).
    /// Кадр: STX, данные (пароль 00 00, команда, параметры; DLE и ETX экранируются DLE), ETX,
    /// CRC = XOR байтов после STX до ETX включительно. Обмен: ENQ/ACK, кадр/ACK, EOT; ответ
    /// устройства так же (ENQ, кадр, EOT). Ответ начинается с 'U' и кода ошибки; ответ на
    /// запрос состояния - с 'D'; ответ на запрос типа устройства - сразу с кода ошибки.
    /// </summary>
    public class BasePayKioskDevice : ComPortDevice, IFiscalPrinter
    {
        private const byte STX = 0x02, ETX = 0x03, EOT = 0x04, ENQ = 0x05, ACK = 0x06, DLE = 0x10;

        /// <summary>
        /// Название и версия ПО последнего опознанного устройства
        /// </summary>
        public static string VersNo = string.Empty;

        public byte DeviceCode;

        protected bool useDoubleCut;

        private byte lastErrorByte;
        private string lastErrorMessage = string.Empty;
        private byte[] lastReply;

        public BasePayKioskDevice(string portName)
            : base(portName, DeviceType.Printer, true)
        {
            CPort.BaudRate = 115200;
            CPort.DtrEnable = true;
            CPort.ReadTimeout = 3000;
        }

        /// <summary>
        /// Отправляет готовый кадр и читает ответ. reply - ответный кадр без экранирования
        /// (STX, данные, ETX, CRC), null если ответа нет.
        /// </summary>
        public static bool ExecuteCommand(SerialPort sp, byte[] cmd, out byte[] reply, int attempts, out byte errCode, out string errText)
        {
            reply = null;
            errCode = 0xFF;
            errText = "Нет ответа от ККМ";
            for (int i = 0; i < attempts && reply == null; i++)
            {
                try
                {
                    sp.DiscardInBuffer();
                    sp.Write(new[] { ENQ }, 0, 1);
                    if (sp.ReadByte() != ACK)
                        continue;
                    sp.Write(cmd, 0, cmd.Length);
                    if (sp.ReadByte() != ACK)
                        continue;
                    sp.Write(new[] { EOT }, 0, 1);
                    if (sp.ReadByte() != ENQ)
                        continue;
                    sp.Write(new[] { ACK }, 0, 1);
                    reply = ReadFrame(sp);
                    sp.Write(new[] { ACK }, 0, 1);
                    sp.ReadByte(); // EOT
                }
                catch (TimeoutException) { }
            }
            if (reply == null)
                return false;

            byte first = reply[1];
            errCode = first == (byte)'U' ? reply[2] : first == (byte)'D' ? (byte)0 : first;
            errText = errCode == 0 ? string.Empty : FiscalHelper.KKMErrors.ContainsKey(errCode) ? FiscalHelper.KKMErrors[errCode] : string.Format("Ошибка ККМ 0x{0:X2}", errCode);
            return errCode == 0;
        }

        /// <summary>
        /// Кадр ответа, с проверкой CRC; при неверной сумме - null
        /// </summary>
        private static byte[] ReadFrame(SerialPort sp)
        {
            while (sp.ReadByte() != STX) { }
            var frame = new List<byte> { STX };
            byte crc = 0;
            while (true)
            {
                byte b = (byte)sp.ReadByte();
                crc ^= b;
                if (b == ETX)
                    break;
                if (b == DLE)
                {
                    b = (byte)sp.ReadByte();
                    crc ^= b;
                }
                frame.Add(b);
            }
            frame.Add(ETX);
            byte sum = (byte)sp.ReadByte();
            frame.Add(sum);
            return sum == crc ? frame.ToArray() : null;
        }

        /// <summary>
        /// Кадр команды с паролем доступа 0000
        /// </summary>
        private static byte[] BuildFrame(params byte[] data)
        {
            var frame = new List<byte> { STX };
            foreach (var b in new byte[] { 0, 0 }.Concat(data))
            {
                if (b == DLE || b == ETX)
                    frame.Add(DLE);
                frame.Add(b);
            }
            frame.Add(ETX);
            frame.Add(frame.Skip(1).Aggregate((byte)0, (c, b) => (byte)(c ^ b)));
            return frame.ToArray();
        }

        /// <summary>
        /// Опознание: запрос типа устройства (A5h); about - название и версия ПО
        /// </summary>
        public static bool RecognizeDevice(SerialPort sp, out string about, int baudRate)
        {
            about = string.Empty;
            try
            {
                sp.BaudRate = baudRate;
                sp.DtrEnable = true;
                if (!sp.IsOpen)
                    sp.Open();
            }
            catch
            {
                return false;
            }
            byte[] resp;
            byte err;
            string errText;
            if (!ExecuteCommand(sp, BuildFrame(0xA5), out resp, 2, out err, out errText) || resp.Length < 14)
                return false;
            about = VersNo = DescribeDevice(resp);
            return true;
        }

        /// <summary>
        /// Название (с 12-го байта) и версия ПО из ответа на A5h
        /// </summary>
        private static string DescribeDevice(byte[] resp)
        {
            return Encoding.GetEncoding(866).GetString(resp, 12, resp.Length - 14) + "; Версия ПО:" +
                string.Format("{0}.{1}.{2}{3}", FiscalHelper.BcdToInt(resp[7]), FiscalHelper.BcdToInt(resp[8]), FiscalHelper.BcdToInt(resp[10]), FiscalHelper.BcdToInt(resp[11]));
        }

        /// <summary>
        /// Выполняет команду на своём порту, запоминает ошибку и сообщает о ней подписчикам
        /// </summary>
        protected bool Execute(params byte[] data)
        {
            string msg;
            bool ok = ExecuteCommand(CPort, BuildFrame(data), out lastReply, 2, out lastErrorByte, out msg);
            lastErrorMessage = msg;
            if (OnChangeFiscalPrinterStatus != null)
                OnChangeFiscalPrinterStatus(this, new EventArgsFiscalPayKoisk(lastErrorByte, lastErrorMessage));
            return ok;
        }

        /// <summary>
        /// Запрос состояния ('?'): ответ 'D', ..., флаги (байт 9), режим (17), состояние чека (22)
        /// </summary>
        private byte[] QueryStatus()
        {
            return Execute(0x3F) && lastReply.Length > 24 ? lastReply.Skip(1).ToArray() : null;
        }

        /// <summary>
        /// Вход в режим: 1 - регистрация, 2 - отчёты без гашения, 3 - отчёты с гашением
        /// </summary>
        private bool EnterMode(byte mode, byte password)
        {
            Execute(0x48);
            return Execute(0x56, mode, 0, 0, 0, password);
        }

        #region IFiscalPrinter

        public bool IsFiscal
        {
            get { var s = QueryStatus(); return s != null && (s[9] & 0x01) != 0; }
        }

        public bool IsOpenCheck
        {
            get { var s = QueryStatus(); return s != null && s[22] != 0; }
        }

        public string Info { get; private set; }

        public int ZBufferLength { get { return 0; } }

        public bool UseZReportBuffer { get; set; }

        public FiscalPrinterEventHandler OnChangeFiscalPrinterStatus { get; set; }

        public PrinterEventHandler OnChangePrinterStatus { get; set; }

        public byte LastErrorByte { get { return lastErrorByte; } }

        public string LastErrorMessage { get { return lastErrorMessage; } }

        /// <summary>
        /// Режим (младшая тетрада) и подрежим (старшая) из запроса состояния
        /// </summary>
        public FiscalMode FiscalMode
        {
            get
            {
                var s = QueryStatus();
                return s == null ? new FiscalMode() : new FiscalMode { Hi = s[17] & 0x0F, Lo = s[17] >> 4 };
            }
        }

        public void Init(bool WinClient)
        {
            if (Execute(0xA5) && lastReply.Length >= 14)
                Info = VersNo = DescribeDevice(lastReply);
        }

        public bool ResetLastMode()
        {
            return Execute(0x48);
        }

        /// <summary>
        /// test - только вход в режим регистрации (проверка, что чек можно открыть); иначе открыть чек продажи
        /// </summary>
        public bool OpenCheck(bool test)
        {
            return test ? EnterMode(1, 1) : Execute(0x92, 0, 1);
        }

        public bool CancelCheck()
        {
            return Execute(0x59);
        }

        /// <summary>
        /// Закрыть чек наличными без суммы (оплата ровно на сумму чека)
        /// </summary>
        public bool CloseCheck()
        {
            return Execute(new byte[] { 0x4A, 0, 1 }.Concat(FiscalHelper.DecimalToBcd(0)).ToArray());
        }

        /// <summary>
        /// Текст чека, регистрация продажи на AmountFrom в секцию Section, закрытие чека наличными
        /// </summary>
        public void Payment(PrintFiscalCheckParams data)
        {
            foreach (var line in (data.CheckBody ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                if (!PrintLine(line))
                    return;
            if (!Execute(new byte[] { 0x52, 0 }.Concat(FiscalHelper.DecimalToBcd(data.AmountFrom)).Concat(FiscalHelper.BigIntToBcd(data.Count)).Concat(new[] { (byte)data.Section }).ToArray()))
                return;
            Execute(new byte[] { 0x4A, 0, 1 }.Concat(FiscalHelper.DecimalToBcd(data.AllPaymentSumm > 0 ? data.AllPaymentSumm : data.AmountFrom)).ToArray());
        }

        public bool XReport()
        {
            bool ok = EnterMode(2, 0x30) && Execute(0x67, 1);
            Execute(0x48);
            return ok;
        }

        public bool ZReport()
        {
            bool ok = EnterMode(3, 0x30) && Execute(0x5A);
            Execute(0x48);
            return ok;
        }

        public bool SetZReportBuffer(bool useBuffer)
        {
            UseZReportBuffer = useBuffer;
            return true;
        }

        #endregion

        private bool PrintLine(string line)
        {
            return Execute(new byte[] { 0x4C }.Concat(Encoding.GetEncoding(866).GetBytes(line)).ToArray());
        }

        /// <summary>
        /// Печать текста построчно и отрезка (при двойной отрезке - сначала частичная)
        /// </summary>
        public void Print(string text)
        {
            foreach (var line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
                PrintLine(line);
            if (useDoubleCut)
                Execute(0x75, 1);
            Execute(0x75, 0);
        }
    }
}

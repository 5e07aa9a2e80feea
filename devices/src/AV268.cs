/*
 * Drives a serial receipt printer. The constructor uses built-in port defaults or applies the
 * given settings, and creates a protocol object only when fiscalization data is passed. Print
 * encodes text, remaps bytes with Convert, then writes a print prefix, the text, a feed and a cut.
 * GetState sends a status query, maps the first reply byte to a text and raises the status event;
 * PrintFakeFiscal calls it after writing raw bytes and a cut. Subscribers live in one delegate
 * field, reached both through the _OnChangePrinterStatus event and the OnChangePrinterStatus
 * property.
 */
using System;
using System.IO.Ports;
using System.Threading;
using pelranix;
using pelranix.Fiscal;
using ClientServer;
using devices.Protocols;



namespace devices
{
    public class AV268 : ComPortDevice, IPrinter,  IFakeFiscalPrinter
    {       
        /// <summary>
        /// Stays null unless the constructor gets fiscalization data or a caller assigns Protocol.
        /// </summary>
        private IPrinterProtocol protocol = null;
        /// <summary>
        /// Single delegate list behind both the _OnChangePrinterStatus event and the
        /// OnChangePrinterStatus property, so handlers added through either are raised by GetState.
        /// </summary>
        private PrinterEventHandler onChangePrinterStatus;

        public event PrinterEventHandler _OnChangePrinterStatus
        {
            // Combines the new handler into a new delegate and publishes it with CompareExchange;
            // if another thread replaced the field in the meantime, the exchange returns that
            // newer value and the loop retries on it, so a concurrent add is not lost.
            add
            {
                PrinterEventHandler handler2;
                PrinterEventHandler handler = this.onChangePrinterStatus;
                do
                {
                    handler2 = handler;
                    PrinterEventHandler handler3 = (PrinterEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange<PrinterEventHandler>(ref this.onChangePrinterStatus, handler3, handler2);
                }
                while (handler != handler2);
            }
            // Same retry loop as add, built on Delegate.Remove; removing a handler that is not in
            // the list leaves the list unchanged.
            remove
            {
                PrinterEventHandler handler2;
                PrinterEventHandler handler = this.onChangePrinterStatus;
                do
                {
                    handler2 = handler;
                    PrinterEventHandler handler3 = (PrinterEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange<PrinterEventHandler>(ref this.onChangePrinterStatus, handler3, handler2);
                }
                while (handler != handler2);
            }
        }
        /// <summary>
        /// Passes null settings, so the main constructor applies its built-in port defaults and
        /// creates no protocol.
        /// </summary>
        public AV268(String pName)
            : this(pName, null)
        { }

        #region Constructors
        /// <summary>
        /// Each command array is written to the port as-is by the method that uses it.
        /// </summary>
        private byte[] cmd_status = new byte[3] { 0x1B, 0x76, 0x00 };   // запрос статуса
        private byte[] cmd_init = new byte[2] { 0x1B, 0x40 };           // инициализация принтера
        private byte[] cmd_cut = new byte[2] { 0x1B, 0x69 };            // отрезка чека
        private byte[] cmd_feed = new byte[3] { 0x20, 0x0D, 0x0A };     // прогон
        private byte[] cmd_print = new byte[3] { 0x1B, 0x25, 0xB0};  //напечатать
        public AV268(String pName, devices.HardBinding.PortSettings settings, Fiscalization fiscalization = null)
            : base(pName, devices.DeviceType.KKM, true)
        {
            // Without settings the port gets no parity and 115200 baud; otherwise
            // PortSettingsSetter configures it from the given settings.
            if (settings == null)
            {
                this.CPort.Parity = Parity.None;
                this.CPort.BaudRate = 115200;
                this.CPort.ParityReplace = 1;
                // Timeouts are set on BaseStream, which GetState reads through; a status reply
                // slower than 1500 ms ends in the TimeoutException that GetState handles.
                this.CPort.BaseStream.ReadTimeout = 1500;
                this.CPort.BaseStream.WriteTimeout = 1500;
            }
            else
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }

            if (fiscalization != null)
            {
                this.protocol = new devices.Protocols.AV268_Protocol(fiscalization);
            }
        }
        #endregion
        #region Device Methods

        /// <summary>
        /// Инициализация принтера
        /// </summary>
        public void Init()
        {
            this.CPort.BaseStream.Write(this.cmd_init, 0, this.cmd_init.Length);
        }

        /// <summary>
        /// Перевод строки
        /// </summary>
        public void Feed()
        {
            // Sends a space followed by CR and LF.
            this.CPort.BaseStream.Write(this.cmd_feed, 0, this.cmd_feed.Length);
        }
        /// <summary>
        /// Пропечатать режущим инструментом
        /// </summary>
        public void Cut()
        {
            this.CPort.BaseStream.Write(this.cmd_cut, 0, this.cmd_cut.Length);
        }
        /// <summary>
        /// Запрос статуса принтера
        /// </summary>
        public String GetState()
        {
            String result = null;
            // The query goes out through CPort.Write, while the reply is read from BaseStream
            // below.
            this.CPort.Write(this.cmd_status, 0, this.cmd_status.Length);
            byte[] readByte = new byte[64];
            try
            {
                // Reads up to 64 bytes, but only the first one decides the status.
                this.CPort.BaseStream.Read(readByte, 0, readByte.Length);
                switch (readByte[0])
                {

                    case 0x00:
                        result = "OK";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0x04:
                        result = "The paper has ended";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        break;
                    // Any first byte other than 0x00 or 0x04 is reported as NotMount.
                    default:
                        result = "Status unknow";
                        if (this.OnChangePrinterStatus != null)
                            this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        break;
                }

            }
            catch (TimeoutException)
            {
                // A read timeout means no reply, so the printer is reported as NotMount.
                result = "Printer is not evaluable";
                if (this.OnChangePrinterStatus != null)
                    this.OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
            }
            return result;
        }

        #endregion Device Methods


        #region IPrinter Members



        #endregion

        public void Print(string text)
        {
            // Encoding.Default uses the system's ANSI code page, so the bytes sent depend on the
            // machine's regional settings.
            byte[] data = System.Text.Encoding.Default.GetBytes(text);
            // Convert changes the array in place and returns the same array.
            data = this.Convert(data);
            // The print prefix must precede the text; Feed and Cut follow so the text is fed out
            // and cut off.
            this.CPort.BaseStream.Write(this.cmd_print, 0, this.cmd_print.Length);
            this.CPort.BaseStream.Write(data, 0, data.Length);
            this.Feed();
            this.Cut();
        }

        public static bool IsItYour(SerialPort sp)
        {
            // The same three-byte query as CBM1000t2.IsItYour; this printer is recognised by 0xDD
            // as the first reply byte, CBM1000t2 by 0x30.
            byte[] query = new byte[] { 0x1D, 0x49, 0x01 };
            sp.Write(query, 0, query.Length);
            // A 50 ms pause gives the device time to answer before the read.
            System.Threading.Thread.Sleep(50);
            byte[] inByte = new byte[64];
            try
            {
                // A read failure is swallowed; the buffer then keeps its zeroed first byte and the
                // probe returns false.
                sp.BaseStream.Read(inByte, 0, inByte.Length);
            }
            catch { }
            if (inByte[0] == 0xDD)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The setter replaces the whole delegate list, dropping any handlers added through the
        /// event.
        /// </summary>
        public PrinterEventHandler OnChangePrinterStatus
        {
            get
            {
                return onChangePrinterStatus;

            }
            set
            {
                onChangePrinterStatus = value;
            }
        }

        /// <summary>
        /// Remaps bytes in place by ranges and returns the same array. Worked cases: 0xB8 becomes
        /// 0xF1, 0xA8 becomes 0xF0, 0xC0 becomes 0x80, 0xEF becomes 0xAF, 0xF0 becomes 0xE0, and
        /// bytes below 0xC0 other than those two pass through unchanged.
        /// </summary>
        private byte[] Convert(byte[] arr)
        {
            byte[] arrLocal = arr;
            for (int i = 0; i < arrLocal.Length; i++)
            {
                byte b = arrLocal[i];
                // The two single-byte cases are checked first and end with continue, so no range
                // rule applies to them afterwards.
                if (b == 0xB8)
                {
                    b = 0xf1;
                    arrLocal[i] = b;
                    continue;
                }
                if (b == 0xA8)
                {
                    b = 0xf0;
                    arrLocal[i] = b;
                    continue;
                }
                if ((b >= 0xC0) && (b <= 0xDF))
                {
                    b -= 64;
                    arrLocal[i] = b;
                    continue;
                }
                if ((b >= 0xE0) && (b <= 0xEF))
                {
                    b -= 64;
                    arrLocal[i] = b;
                    continue;
                }
                if ((b >= 0xF0) && (b <= 0xFF))
                {
                    b -= 16;
                    arrLocal[i] = b;
                    continue;
                }
            }
            return arrLocal;
        }
        #region SetCustomCharsPrinter Members

        public IPrinterProtocol Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        /// <summary>
        /// Передать пользовательские символы (контрольную ленту) на внешний принтер.
        /// </summary>
        /// <param name="data">Мсассив байт</param>
        /// <remarks>
        /// Вызывается однократно перед печатью нефискальных документов.
        /// </remarks>
        public void SendCustomCharsToPrinter(byte[] data)
        {
            // A 30 ms pause follows the write before the caller sends anything else.
            CPort.Write(data, 0, data.Length);
            System.Threading.Thread.Sleep(30);
        }
        #endregion

        #region IFakeFiscalPrinter Members

        public void PrintFakeFiscal(byte[] data)
        {
            // The raw data is written as given, with no Convert step; after a 30 ms pause the cut
            // command follows.
            CPort.Write(data, 0, data.Length);
            System.Threading.Thread.Sleep(30);
            CPort.Write(cmd_cut, 0, cmd_cut.Length);
            // Called for its status event; the returned text is discarded.
            GetState();
        }

        #endregion
        #region IPrinter Members


        public void PrintBytes(byte[] data)
        {
             
        }

        #endregion
    }
}

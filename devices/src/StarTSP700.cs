/*
 * Drives a second serial receipt printer. Print and PrintBytes share one path: select the
 * character code, set the left margin when ClientSettings gives one above zero, send a line break,
 * write the body, feed five line breaks, cut and call CheckStatus. Print encodes text with the
 * default encoding and remaps it with Convert while isDecode is set; PrintBytes sends its bytes
 * unchanged. Commands share WriteBuffer, so calls must not overlap.
 */
using System;
using System.Threading;
using System.Text;
using System.IO.Ports;
using pelranix;
using pelranix.Fiscal;
using devices.HardBinding;
using devices.Protocols;

namespace devices
{
    public class StarTSP700 : ComPortDevice, IPrinter, IFakeFiscalPrinter
    {
        const uint BUFFER_LENGTH = 256;
        byte[] WriteBuffer = new byte[BUFFER_LENGTH];
        byte[] ReadBuffer = new byte[BUFFER_LENGTH];
        /// <summary>
        /// Static, so changing it affects every instance in the process.
        /// </summary>
        public static bool isDecode = true;
        byte[] LEFT_MARGIN;
        ClientSettings clientsettings { get; set; }
        IPrinterProtocol protocol;

        #region Constructor
        /// <summary>
        /// Port settings are applied only when given; otherwise the port keeps its existing
        /// settings. clientsettings may be null, and every use checks for that.
        /// </summary>
        public StarTSP700(string pName, ClientSettings clientsettings, PortSettings settings=null, Fiscalization fiscalization=null):
            base(pName, DeviceType.PRINTER, true)
        {
            this.clientsettings = clientsettings;
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }

            if (fiscalization != null)
            {
                protocol = new StarTsp_Protocol(fiscalization);
            }
        }
        #endregion

        PrinterEventHandler EventPrinterStatus;
        public event PrinterEventHandler _OnChangePrinterStatus
        {
            add { EventPrinterStatus += value; }
            remove { EventPrinterStatus -= value; }
        }

        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return EventPrinterStatus; }
            set { EventPrinterStatus = value; }
        }

        public void Print(string text)
        {
            SetCharacterCode();
            if (clientsettings != null && clientsettings.LeftMarginPaper > 0)
            {
                // The margin value is cast to a byte before it is sent.
                LEFT_MARGIN = new byte[] { 0x1B, 0x6C, (byte)clientsettings.LeftMarginPaper };
                CPort.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
            }
            WriteBuffer[0] = 0x0D;
            WriteBuffer[1] = 0x0A;
            CPort.Write(WriteBuffer, 0, 2);
            byte[] str = System.Text.Encoding.Default.GetBytes(text);

            if (isDecode)
            {
                Convert(str);
            }

            // Bytes go out one at a time through BaseStream rather than in a single Write call.
            for (int i = 0; i < str.Length; i++)
            {
                CPort.BaseStream.WriteByte(str[i]);
            }

            for (int i = 0; i < 5; i++)
                Feed();

            Cut();

            CheckStatus();
        }

        private void Feed()
        {
            WriteBuffer[0] = 0x0D;
            WriteBuffer[1] = 0x0A;
            CPort.Write(WriteBuffer, 0, 2);
        }

        /// <summary>
        /// The third byte is 0 when HalfCutPrinter is set, and 1 otherwise, including when
        /// clientsettings is null.
        /// </summary>
        private void Cut()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x64;

            if (clientsettings != null && clientsettings.HalfCutPrinter)
                WriteBuffer[2] = 0x00;
            else
                WriteBuffer[2] = 0x01;

            CPort.Write(WriteBuffer, 0, 3);
        }

        /// <summary>
        /// Remaps in place: 192–239 drop by 64 and 240–255 drop by 16, so 200 becomes 136 and 250
        /// becomes 234.
        /// </summary>
        void Convert(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                byte k = (byte)arr[i];
                if ((k >= 192) && (k <= 239))
                {
                    k -= 64;
                    arr[i] = k;
                    continue;
                }
                if ((k >= 240) && (k <= 255))
                {
                    k -= 0x10;
                    arr[i] = k;
                    continue;
                }
            }
        }

        /// <summary>
        /// Sets a 1000 ms read timeout on the caller's port, writes one byte and reads one reply.
        /// It accepts the port only if the reply is above zero and nothing more is waiting after
        /// 100 ms. Write or read failures are swallowed and leave status at 0, which returns false.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            int status = 0;

            sp.ReadTimeout = 1000;
            byte[] barr = new byte[1];
            barr[0] = 0x04;

            try
            {
                sp.Write(barr, 0, 1);
            }
            catch
            { }

            try
            {
                status = sp.BaseStream.ReadByte();
                System.Threading.Thread.Sleep(100);

            }
            catch
            { }

            if (status > 0 && sp.BytesToRead == 0)
                return true;

            return false;
        }

        /// <summary>
        /// A failed or timed-out read leaves status at 0, which is reported as NotMount; the 100 ms
        /// timeout stays on the port afterwards. Bits are tested in the order 8, 64, 4 and only the
        /// first match is reported, so 0x48 gives NotPaper. A byte with none of these bits, or no
        /// attached handler, raises nothing.
        /// </summary>
        public void CheckStatus()
        {
            byte[] barr = new byte[2];
            int status = 0;

            CPort.ReadTimeout = 100;

            //Статус принтера
            barr[0] = 0x04;

            try
            {
                CPort.Write(barr, 0, 1);
            }
            catch (Exception)
            { }
            try
            {
                status = CPort.BaseStream.ReadByte();
            }
            catch { }

            if (status == 0 && EventPrinterStatus!=null)
            {
                //не подключен принтер
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
            }
            else if ((status & 8) > 0 && EventPrinterStatus != null)
            {
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
            }
            else if ((status & 64) > 0 && EventPrinterStatus != null)
            {
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.PaperJam));
            }
            else if ((status & 4) > 0 && EventPrinterStatus != null)
            {
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NearendPaper));
            }
        }

        public void SetCharacterCode()
        {
            WriteBuffer[0] = 0x1b;
            WriteBuffer[1] = 0x1d;
            WriteBuffer[2] = 0x74;
            WriteBuffer[3] = 10;
            CPort.Write(WriteBuffer, 0, 4);
        }

        public IPrinterProtocol Protocol
        {
            set
            {
                protocol = value;
            }
            get
            {
                return protocol;
            }
        }

        public void SendCustomCharsToPrinter(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            Thread.Sleep(30);
        }

        /// <summary>
        /// Unlike Print, there is no feed loop and no Cut; a single three-byte trailer follows the
        /// data after a 30 ms pause.
        /// </summary>
        public void PrintFakeFiscal(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            Thread.Sleep(30);
            //end document
            byte[] ignore = { 0x1b, 0x64, 50 };
            CPort.Write(ignore, 0, ignore.Length);
            CheckStatus();
        }

        public void PrintBytes(byte[] data)
        {
            SetCharacterCode();
            if (clientsettings != null && clientsettings.LeftMarginPaper > 0)
            {
                LEFT_MARGIN = new byte[] { 0x1B, 0x6C, (byte)clientsettings.LeftMarginPaper };
                CPort.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
            }
            WriteBuffer[0] = 0x0D;
            WriteBuffer[1] = 0x0A;
            CPort.Write(WriteBuffer, 0, 2);


            CPort.Write(data, 0, data.Length);
            for (int i = 0; i < 5; i++)
                Feed();

            Cut();

            CheckStatus();
        }
    }
}

using devices.Protocols;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace devices
{
    public class CustomTG2480 : ComPortDevice, IPrinter, IFakeFiscalPrinter
    {
        public event PrinterEventHandler _OnChangePrinterStatus;
        /// <summary>
        /// Code page 866 is used so Cyrillic text in receipts maps to the printer's Russian
        /// character table selected by RUSSIAN_CHAR_SET.
        /// </summary>
        private Encoding enc = Encoding.GetEncoding(866);
        private const uint BUFFER_LENGTH = 256;
        byte[] FONT_SIZE = new byte[0];
        byte[] LEFT_MARGIN = new byte[0];
        byte[] RUSSIAN_CHAR_SET = { 0x1b, 0x74, 0x11 };
        byte[] FEED_AND_CUT = { 0x1D, 0x56, 0x41, 0x20 };
        byte[] INIT = { 0x1B, 0x40 };
        byte[] EJECT_CHECK = { 0x1D, 0x65, 0x03, 0x07 };
        byte[] VELRELIN = { 0x0A, 0x0D, 0x0A, 0x0D, 0x1B, 0x69, 0x1D, 0x65, 0x03, 0x08 };
        private byte[] WriteBuffer = new byte[BUFFER_LENGTH];
        private byte[] ReadBuffer;
        private pelranix.ClientSettings cs;
        private IPrinterProtocol protocol;

        /// <summary>
        /// Without settings the port falls back to 9600 baud with DTR on; a fiscalization object
        /// attaches the fake-fiscal protocol, otherwise Protocol stays null until set.
        /// </summary>
        public CustomTG2480(string pName, HardBinding.PortSettings settings = null, pelranix.Fiscal.Fiscalization fiscalization = null)
            : base(pName, DeviceType.Printer, true)
        {
            if (settings == null)
            {
                this.CPort.BaudRate = 9600;
                this.CPort.ReadTimeout = 500;
                this.CPort.WriteTimeout = 1000;
                this.CPort.DtrEnable = true;
                this.CPort.Parity = Parity.None;
            }
            else
            {
                HardBinding.PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            if (fiscalization != null)
            {
                this.protocol = new CustomVkp80_Protocol(fiscalization);
            }
        }
        public PrinterEventHandler OnChangePrinterStatus
        {
            get
            {
                return _OnChangePrinterStatus;
            }
            set
            {
                _OnChangePrinterStatus = value;
            }
        }

        /// <summary>
        /// Probe used during port discovery: sends a printer-type query and accepts the device only
        /// if the first reply byte is 147. Leaves the port open either way.
        /// </summary>
        public static bool IsItYour(SerialPort sp)
        {
            //запрос про тип принтера
            byte[] PRINTER_TYPE = { 0x1D, 0x49, 0x01 };

            //сначала проверяем статус связи. 
            if (!sp.IsOpen)
                sp.Open();

            //запрашиваем статус
            sp.Write(PRINTER_TYPE, 0, PRINTER_TYPE.Length);
            // Gives the printer time to answer; with no bytes waiting after the pause the port is
            // treated as not this printer.
            Thread.Sleep(100);

            if (sp.BytesToRead != 0)
            {
                byte response = (byte)sp.BaseStream.ReadByte();
                if (response == 147)
                    return true;
            }
            return false;
        }

        public void SetCodeTable()
        {
            byte[] RUSSIAN_CHAR_SET = { 0x1b, 0x74, 0x11 };
            this.CPort.Write(RUSSIAN_CHAR_SET, 0, RUSSIAN_CHAR_SET.Length);
        }

        public void Init()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x40;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }

        }

        public void SetFont()
        {
            byte[] smallFont = { 0x1B, 0x4D, 1 };
            this.CPort.Write(smallFont, 0, smallFont.Length);
        }
        /// <summary>
        /// Each print resends the character set and font bytes before the text, then the trailing
        /// feed, cut and eject sequence. The 30 ms pauses space the writes for the printer.
        /// </summary>
        public void Print(string str_to_print)
        {
            byte[] strBytes = enc.GetBytes(str_to_print);
            this.CPort.Write(RUSSIAN_CHAR_SET, 0, RUSSIAN_CHAR_SET.Length);
            Thread.Sleep(30);
            this.CPort.Write(FONT_SIZE, 0, FONT_SIZE.Length);
            Thread.Sleep(30);
            this.CPort.Write(strBytes, 0, strBytes.Length);
            Thread.Sleep(30);
            this.CPort.Write(VELRELIN, 0, VELRELIN.Length);
            Thread.Sleep(30);

        }

        public void _Feed()
        {
            WriteBuffer[0] = 10;
            WriteBuffer[1] = 13;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void Cut()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x69;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        /// <summary>
        /// Sends a real-time status request and maps the single reply byte to a text and a printer
        /// event. Every reply byte raises OnChangePrinterStatus when a handler is attached; no reply
        /// returns "printer unmount" without raising an event.
        /// </summary>
        public string GetState()
        {
            string state = null;

            WriteBuffer[0] = 0x10;
            WriteBuffer[1] = 0x04;
            WriteBuffer[2] = 0x04;

            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }

            Thread.Sleep(100);

            if (CPort.BytesToRead != 0)
            {
                byte response = (byte)CPort.BaseStream.ReadByte();

                switch (response)
                {
                    case 0x00:
                        {
                            state = "OK";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.OK));
                            break;
                        }
                    case 0x7e:
                        {
                            state = "The paper has ended";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                            break;
                        }
                    // Near-end of paper still reports OK, so printing continues until the paper is
                    // actually out.
                    case 0x1e:
                        {
                            state = "The paper will be ending soon";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.OK));
                            break;
                        }
                    case 0x13:
                        {
                            state = "Error";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotMount));
                            break;
                        }
                    case 0xff:
                        {
                            state = "Printer is not evaluable";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotMount));
                            break;
                        }
                    default:
                        {
                            state = "Status unknow";
                            this.OnChangePrinterStatus?.Invoke(this, new EventArgsPrinter(PrinterStatus.NotMount));
                            break;
                        }
                }
            }
            else
            {
                state = "printer unmount";
            }

            return state;
        }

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

        public void SendCustomCharsToPrinter(byte[] data)
        {

            this.CPort.Write(data, 0, data.Length);

            Thread.Sleep(30);
        }

        /// <summary>
        /// Writes the prepared receipt bytes, then feeds and cuts, then polls status so listeners
        /// learn if paper ran out.
        /// </summary>
        public void PrintFakeFiscal(byte[] data)
        {
            this.CPort.Write(data, 0, data.Length);

            Thread.Sleep(30);
            byte[] eject = { 0x1B, 0x64, 0x05, 0x0A, 0x1B, 0x69, 0x0C };
            this.CPort.Write(eject, 0, eject.Length);
            GetState();
        }

        public void PrintBytes(byte[] data)
        {
        }
    }

}

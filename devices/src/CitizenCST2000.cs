/*
 * Drives a receipt printer over a serial port by writing raw command bytes. Print runs Initialize
 * to send a fixed setup sequence, then the buzzer, the text in code page 866, five feeds and a cut
 * as the Auto flags allow. It ends with GetState, which asks for one status byte and reports it
 * through the status event. Most commands fill the front of the shared WriteBuffer and write those
 * bytes one at a time, so commands must not run at the same time. The static ItsYour probe tells
 * whether a port answers like this printer.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Text;
using pelranix;
using pelranix.Fiscal;
using devices.HardBinding;
using devices.Protocols;

namespace devices
{
    public class CitizenCST2000:ComPortDevice, IPrinter, IFakeFiscalPrinter
    {
        /// <summary>
        /// One buffer is reused by every command. Each command overwrites only the leading bytes it
        /// sends, so bytes past that point are stale but never written.
        /// </summary>
        private const uint BUFFER_LENGTH = 256;
        private byte[] WriteBuffer=new byte[BUFFER_LENGTH];
        private byte[] ReadBuffer=new byte[BUFFER_LENGTH];
        /// <summary>
        /// Nothing in the class changes these flags, so Print always buzzes, feeds five times and
        /// cuts.
        /// </summary>
        private bool AutoBuzzer = true;
        private bool AutoFeed = true;
        private bool AutoCut=true;
        IPrinterProtocol protocol;

        /// <summary>
        /// Without settings, the port gets 19200 baud, DTR on and no parity; otherwise the given
        /// settings are applied. Read and write timeouts are set in both cases. The protocol is
        /// built only when fiscalization is supplied; otherwise Protocol stays null until it is
        /// assigned.
        /// </summary>
        public CitizenCST2000(string pName, PortSettings settings=null, Fiscalization fiscalization=null):
            base(pName, DeviceType.PRINTER, true)
        {
            if (settings == null)
            {
                this.CPort.BaudRate = 19200;
                this.CPort.DtrEnable = true;
                this.CPort.Parity = Parity.None;
            }
            else
            {
                PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }

            this.CPort.ReadTimeout = 500;
            this.CPort.WriteTimeout = 1000;

            if (fiscalization != null)
            {
                protocol = new CitizenCTS2000_Protocol(fiscalization);
            }
        }

        /// <summary>
        /// The event and the OnChangePrinterStatus property share this one delegate, so assigning
        /// the property replaces every handler added through the event.
        /// </summary>
        private PrinterEventHandler EventPrinterStatus;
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

        public void Init()
        {
            
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x40;

            for (int i = 0; i < 2; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void Buzzer()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x1E;

            for (int i = 0; i < 2; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void _Feed()
        {
            WriteBuffer[0] = 0x0A;
            WriteBuffer[1] = 0x0D;

            for (int i = 0; i < 2; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void Feed()
        {
            WriteBuffer[0] = 0x20;
            WriteBuffer[1] = 0x0A;
            WriteBuffer[2] = 0x0D;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void Cut()
        {
            WriteBuffer[0] = 0x1D;
            WriteBuffer[1] = 0x56;
            WriteBuffer[2] = 0x01;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        /// <summary>
        /// Sends a three-byte request, waits 100 ms and reads one byte if any has arrived. 0x12
        /// maps to an OK event, 0x7E to NotPaper, 0x1E to a near-end text with an OK event, and
        /// 0xFF or any other byte to NotMount. With no reply, only the text is set and no event is
        /// raised.
        /// </summary>
        public string GetState()
        {
            string text = null;

            WriteBuffer[0] = 0x10;
            WriteBuffer[1] = 0x04;
            WriteBuffer[2] = 0x04;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
            Thread.Sleep(100);
            if (this.CPort.BytesToRead > 0)
            {
                byte temp = (byte)this.CPort.BaseStream.ReadByte();

                switch (temp)
                {
                    case 0x12:
                        text = "OK";
                        if (EventPrinterStatus != null)
                            EventPrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0x7e:
                        text = "The paper has ended";
                        if (EventPrinterStatus != null)
                            EventPrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        break;
                    case 0x1e:
                        text = "The paper will be ending soon";
                        if (EventPrinterStatus != null)
                            EventPrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0xff:
                        text = "Printer is not evaluable";
                        if (EventPrinterStatus != null)
                            EventPrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        break;
                    default:
                        text = "Status unknow";
                        if (EventPrinterStatus != null)
                            EventPrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                        break;
                }
            }
            else
            {
                text = "printer is not evaluable";
            }

            return text;
        }

        /// <summary>
        /// Initialize swallows its own exceptions, so the text is written even if setup failed. The
        /// text goes out in a single Write call, and the feeds run before the cut.
        /// </summary>
        public void Print(string str_to_print)
        {
            Initialize();

            if (AutoBuzzer) Buzzer();
            byte[] q = Encoding.GetEncoding(866).GetBytes(str_to_print);
            this.CPort.Write(q, 0, q.Length);

            if (AutoFeed)
            {
                for (int i = 0; i < 5; i++)
                    Feed();
            }

            if (AutoCut) Cut();

            GetState();
        }

        /// <summary>
        /// Probe run on a bare port: it writes a three-byte query, waits 100 ms and needs the first
        /// reply byte to be 0x51. It then sends a second query and accepts the port if any text at
        /// all comes back; every other path returns false.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            byte[] buffer=new byte[3];
            buffer[0] = 0x1D;
            buffer[1] = 0x49;
            buffer[2] = 0x01;
            sp.Write(buffer, 0, buffer.Length);
            Thread.Sleep(100);
            if (sp.BytesToRead > 0)
            {
                byte result = (byte)sp.BaseStream.ReadByte();
                if (result == 0x51)
                {
                    buffer[0] = 0x1D;
                    buffer[1] = 0x49;
                    buffer[2] = 0x43;
                    sp.Write(buffer, 0, buffer.Length);
                    Thread.Sleep(100);
                    string s = sp.ReadExisting();
                    if (s != "")
                        return true;
                }
            }

            return false;
        }

        public void SetCodeTable()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x74;
            WriteBuffer[2] = 0x07;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void MinLineFeed()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x33;
            WriteBuffer[2] = 0x00;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
            // Blocks the caller for a full second after the bytes are written.
            Thread.Sleep(1000);

        }

        /// <summary>
        /// Sends two commands in one six-byte burst; the first three bytes are the same as those
        /// SetCodeTable sends.
        /// </summary>
        public void CharacterSet()
        {
            WriteBuffer[0] = 0x1B;
            WriteBuffer[1] = 0x74;
            WriteBuffer[2] = 0x07;
            WriteBuffer[3] = 0x1B;
            WriteBuffer[4] = 0x21;
            WriteBuffer[5] = 0x00;  // default character set, 12 dots * 24 dots 

            for (int i = 0; i < 6; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        public void SetChar()
        {
            WriteBuffer[0] = 0x1b;
            WriteBuffer[1] = 0x4d;
            WriteBuffer[2] = 0x01;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
        }

        /// <summary>
        /// Uses its own array and writes it in one call, rather than through WriteBuffer byte by
        /// byte.
        /// </summary>
        public void SetLineSpacing()
        {
            byte[] barr = new byte[] { 0x1B, 0x33, 0x28 }; // Устанавливает межстрочный интервал

            this.CPort.BaseStream.Write(barr, 0, 3);
        }

        /// <summary>
        /// Runs Init first, then code table, character mode and line spacing. Any exception, such
        /// as a write timeout, is swallowed, so the caller carries on.
        /// </summary>
        public void Initialize()
        {
            try
            {
                Init();
                SetCodeTable();
                SetChar();
                SetLineSpacing();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Sends the same query that ItsYour starts with, waits one second and returns the first
        /// reply byte.
        /// </summary>
        public byte SendPrinterId()
        {
            WriteBuffer[0] = 0x1D;
            WriteBuffer[1] = 0x49;
            WriteBuffer[2] = 0x01;

            for (int i = 0; i < 3; i++)
            {
                this.CPort.BaseStream.WriteByte(WriteBuffer[i]);
            }
            Thread.Sleep(1000);
            byte type=(byte)this.CPort.BaseStream.ReadByte();
            return type;
        }

        /// <summary>
        /// Shifts bytes in place: 0xC0–0xEF drop by 0x40 and 0xF0–0xFF drop by 0x10, while other
        /// bytes stay. For example, 0xC0 becomes 0x80, 0xEF becomes 0xAF and 0xF0 becomes 0xE0.
        /// </summary>
        private void Convert(byte[] arr)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                byte k = (byte)arr[i];
                if ((k >= 0xc0) && (k <= 0xdf))
                {
                    k -= 0x40;
                    arr[i] = k;
                    continue;
                }
                if ((k >= 0xe0) && (k <= 0xef))
                {
                    k -= 0x40;
                    arr[i] = k;
                    continue;
                }
                if ((k >= 0xf0) && (k <= 0xff))
                {
                    k -= 0x10;
                    arr[i] = k;
                    continue;
                }
            }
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

        /// <summary>
        /// Writes the bytes as given, then pauses 30 ms before any later write.
        /// </summary>
        public void SendCustomCharsToPrinter(byte[] data)
        {
            this.CPort.Write(data, 0, data.Length);
            Thread.Sleep(30);
        }

        /// <summary>
        /// After the data and a 50 ms pause, a fixed eight-byte trailer is written. GetState then
        /// reads the status, so the event fires after the document.
        /// </summary>
        public void PrintFakeFiscal(byte[] data)
        {
            this.CPort.Write(data, 0, data.Length);
            Thread.Sleep(50);

            byte[] ignore = { 10, 10, 0x1B, 0x64, 5, 0x1D, 0x56, 0x01 };
            this.CPort.Write(ignore, 0, ignore.Length);

            GetState();
        }

        public void PrintBytes(byte[] data)
        {
        }
    }
}

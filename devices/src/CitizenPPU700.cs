/*
 * Drives a receipt printer on the serial port inherited from ComPortDevice (CPort) by writing raw
 * command byte sequences. In Print, Initialize sends the setup sequences and Buzzer runs; the text
 * is then encoded in code page 866 and written, Feed runs five times, and Cut follows. GetState
 * then reads back one status byte and reports it to the status handler. The static ItsYour probes
 * an already open port supplied by the caller, and the fake-fiscal members write prepared byte
 * arrays from a protocol object.
 */
using System;
using System.IO.Ports;
using System.Threading;
using pelranix;
using pelranix.Fiscal;
using devices.Protocols;

namespace devices
{
    using HardBinding;

    public class CitizenPPU700 : ComPortDevice, IPrinter, IFakeFiscalPrinter
    {
        private ClientSettings cs;

        /// <summary>
        /// A single delegate sits behind both the _OnChangePrinterStatus event and the
        /// OnChangePrinterStatus property, so assigning the property replaces every subscriber
        /// added through the event.
        /// </summary>
        private PrinterEventHandler printerStatusHandler;
        public event PrinterEventHandler _OnChangePrinterStatus
        {
            add { printerStatusHandler = (PrinterEventHandler)Delegate.Combine(printerStatusHandler, value); }
            remove { printerStatusHandler = (PrinterEventHandler)Delegate.Remove(printerStatusHandler, value); }
        }


        private byte[] FONT_SIZE = new byte[] { };
        private byte[] LEFT_MARGIN = new byte[] { };
        private byte[] RUSSIAN_CHAR_SET = new byte[] { 0x1B, 0x74, 0x11 };
        private byte[] LINE_SPACING = new byte[] { 0x1B, 0x33, 0x28 };
        private System.Text.Encoding enc = System.Text.Encoding.GetEncoding(866);

        /// <summary>
        /// Without settings the port gets fixed defaults: 19200 baud, 500 ms read and 1000 ms write
        /// timeouts, DTR on and no parity. Otherwise PortSettingsSetter applies the given settings.
        /// Protocol stays null unless a fiscalization object is passed.
        /// </summary>
        public CitizenPPU700(string pname, ClientSettings clientSettings, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname, DeviceType.PRINTER, true)
        {
            cs = clientSettings;
            if (settings == null)
            {
                CPort.BaudRate = 19200;
                CPort.ReadTimeout = 500;
                CPort.WriteTimeout = 1000;
                // Affects only string writes on CPort; Print encodes its text itself and writes
                // bytes.
                CPort.Encoding = System.Text.Encoding.Unicode;
                CPort.DtrEnable = true;
                CPort.Parity = Parity.None;
            }
            else
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }



            if (fiscalization != null)
                Protocol = new CitizenPPU700_Protocol(fiscalization);
        }

        /// <summary>
        /// Init and the similar command methods below each write a fixed byte sequence to the base
        /// stream and read no reply.
        /// </summary>
        public void Init()
        {
            byte[] sp = new byte[2];
            sp[0] = 0x1B;
            sp[1] = 0x40;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void Buzzer()
        {
            byte[] sp = new byte[2];
            sp[0] = 0x1B;
            sp[1] = 0x1E;
            for (int i = 0; i < 2; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void Feed()
        {
            byte[] sp = new byte[3];
            sp[0] = 0x20;
            sp[1] = 0x0A;
            sp[2] = 0x0D;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void Cut()
        {
            byte[] sp = new byte[3];
            sp[0] = 0x1d;
            sp[1] = 0x56;
            sp[2] = 0x001;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        /// <summary>
        /// Sends the status query, waits 100 ms, reads a single byte and maps it to a text answer.
        /// Only the OK, paper-ended and paper-ending cases raise the status event, and the
        /// paper-ending case reports PrinterStatus.OK. The 0xFF byte, unknown bytes and no reply at
        /// all ("printer unmount") raise nothing. Any further bytes stay in the buffer.
        /// </summary>
        public string GetState()
        {
            byte[] sp = new byte[3];
            string answer = null;

            sp[0] = 0x10;
            sp[1] = 0x04;
            sp[2] = 0x04;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }

            Thread.Sleep(100);

            if (CPort.BytesToRead > 0)
            {
                byte b = (byte)CPort.BaseStream.ReadByte();
                switch (b)
                {
                    case 0x12:
                        answer = "OK";
                        if (printerStatusHandler != null)
                            OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0x7E:
                        answer = "The paper has ended";
                        if (printerStatusHandler != null)
                            OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                        break;
                    case 0x1E:
                        answer = "The paper will be ending soon";
                        if (printerStatusHandler != null)
                            OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                        break;
                    case 0xFF:
                        answer = "Printer is not evaluable";
                        break;
                    default:
                        answer = "Status unknow";
                        break;
                }
            }
            else
                answer = "printer unmount";
            return answer;
        }

        /// <summary>
        /// Initialize swallows its own errors, but the text, feed and cut writes do not, so a port
        /// failure there reaches the caller. The 120 ms pause sits between the five feeds and the
        /// cut, and GetState runs last so subscribers hear the state after the cut.
        /// </summary>
        public virtual void Print(string text)
        {
            Initialize();
            Buzzer();
            byte[] data = System.Text.Encoding.GetEncoding(866).GetBytes(text);
            CPort.Write(data, 0, data.Length);
            for (int i = 0; i < 5; i++)
                Feed();

            Thread.Sleep(120);
            Cut();
            GetState();
        }

        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return printerStatusHandler; }
            set { printerStatusHandler = value; }
        }

        /// <summary>
        /// Works on a port the caller has already opened. It writes a first identification query
        /// and, only if the first byte back within 100 ms equals 0x75, a second one. Any non-empty
        /// text after another 100 ms counts as a match.
        /// </summary>
        public static bool ItsYour(System.IO.Ports.SerialPort sp)
        {
            byte[] data = new byte[3];
            data[0] = 0x1D;
            data[1] = 0x49;
            data[2] = 1;
            sp.Write(data, 0, data.Length);

            Thread.Sleep(100);
            if (sp.BytesToRead > 0)
            {
                byte b = (byte)sp.BaseStream.ReadByte();
                if (b == 0x75)
                {
                    data[0] = 0x1D;
                    data[1] = 0x49;
                    data[2] = 0x43;
                    sp.Write(data, 0, data.Length);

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
            byte[] sp = new byte[3];
            sp[0] = 0x1B;
            sp[1] = 0x74;
            sp[2] = 0x07;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void MinLineFeed()
        {
            byte[] sp = new byte[3];
            sp[0] = 0x1B;
            sp[1] = 0x33;
            sp[2] = 0x00;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
            Thread.Sleep(1000);
        }

        public void CharacterSet()
        {
            byte[] sp = new byte[6];
            sp[0] = 0x1B;
            sp[1] = 0x74;
            sp[2] = 0x07;
            sp[3] = 0x1B;
            sp[4] = 0x21;
            sp[5] = 0x00;

            for (int i = 0; i < 6; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void SetChar()
        {
            byte[] sp = new byte[3];
            sp[0] = 0x1B;
            sp[1] = 0x4D;
            sp[2] = 0x01;
            for (int i = 0; i < 3; i++)
            {
                CPort.BaseStream.WriteByte(sp[i]);
            }
        }

        public void SetLineSpacing()
        {
            CPort.BaseStream.Write(LINE_SPACING, 0, 3);
        }

        /// <summary>
        /// Builds its own four-byte array, which hides the field of the same name. The third byte
        /// is 8 × leftMarginSize cast to byte, so 3 gives 24 and values over 31 wrap: 40 gives 320,
        /// which is sent as 64. Zero or negative sizes send nothing.
        /// </summary>
        public void SetLeftMargin(int leftMarginSize)
        { 
            if (leftMarginSize > 0)
            {
                byte[] LEFT_MARGIN = {0x1D, 0x4C, (byte)(8 *leftMarginSize), 0x00};
                CPort.BaseStream.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
            } 
        }

        /// <summary>
        /// Runs Init, SetCodeTable, SetChar and SetLineSpacing in that order and ignores any
        /// exception, so a failed step silently skips the ones after it.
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
            catch(Exception)
            {}
        }

        /// <summary>
        /// Reads without checking BytesToRead after a 1 second wait. If nothing arrived, the read
        /// waits up to the port's ReadTimeout and then throws to the caller.
        /// </summary>
        public byte SendPrinterId()
        {
            byte[] data = new byte[3];
            data[0] = 0x1D;
            data[1] = 0x49;
            data[2] = 1;
            for (int i = 0; i < 3; ++i)
            {
                CPort.BaseStream.WriteByte(data[i]);
            }
            Thread.Sleep(1000);
            byte b = (byte)CPort.BaseStream.ReadByte();
            return b;
        }

        /// <summary>
        /// Shifts bytes in place: 0xC0 through 0xEF drop by 64 (0xC5 becomes 0x85), 0xF0 through
        /// 0xFF drop by 16 (0xF2 becomes 0xE2), and all other bytes are left unchanged.
        /// </summary>
        private void Convert(byte[] arr)
        {
            for (int i = 0; i < arr.Length; ++i)
            {
                byte b = arr[i];
                if (b >= 0xC0 && b <= 0xDF)
                {
                    b -= 64;
                    arr[i] = b;
                }
                else if (b >= 0xE0 && b <= 0xEF)
                {
                    b -= 64;
                    arr[i] = b;
                }
                else if (b >= 0xF0 && b <= 0xFF)
                {
                    b -= 16;
                    arr[i] = b;
                }
            }
        }

        #region IFakeFiscalPrinter Members

        /// <summary>
        /// Assigned by the constructor only when fiscalization is supplied, so callers must expect
        /// null otherwise.
        /// </summary>
        public IPrinterProtocol Protocol
        {
            get;
            set;
        }

        public void SendCustomCharsToPrinter(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            Thread.Sleep(30);
        }

        /// <summary>
        /// Writes the prepared data, pauses 30 ms, appends a fixed closing byte sequence and then
        /// runs GetState, so subscribers hear the printer state after each fake fiscal document.
        /// </summary>
        public void PrintFakeFiscal(byte[] data)
        {
            CPort.Write(data, 0, data.Length);
            Thread.Sleep(30);
            byte[] doubleToSingleHeightCommand = { 0x1B, 0x64, 0x05, 0x0A, 0x1B, 0x69, 0x0C };
            CPort.Write(doubleToSingleHeightCommand, 0, doubleToSingleHeightCommand.Length);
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

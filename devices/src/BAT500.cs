/*
 * Drives serial receipt printers that share one command set and is the base for the EpsonBAT500
 * and Wpk833 models. The constructor sets up the COM port, either with built-in defaults or with
 * the given PortSettings. When fiscalization data is given, it also builds an Epson_Protocol using
 * the client's left margin. The static RecognizeDevice probe reports a model byte, which each
 * subclass's ItsYour compares with its own value. Print and PrintFakeFiscal write raw bytes and
 * then call the virtual GetState. Subclasses override GetState to report status through
 * OnChangePrinterStatus.
 */
using System.Text;
using System.IO.Ports;
using System.Threading;
using pelranix;
using pelranix.Fiscal;
using devices.HardBinding;
using devices.Protocols;

namespace devices
{
    public abstract class BAT500 : ComPortDevice,IPrinter,IFakeFiscalPrinter
    {
        private  ClientSettings cs;
        /// <summary>
        /// Status query sent by Init; EpsonBAT500 and Wpk833 send the same three bytes inline as
        /// the first query of their GetState.
        /// </summary>
        private  byte[] STATE = new byte[]{0x10, 0x04, 0x04};
        private  byte[] FEED_AND_CUT = new byte[]{0x1D, 0x56, 0x42, 0x20};// partial — с отрывом — 20Ч — все состояния
        private  byte[] FEED_AND_CUT_LONG = new byte[]{0x1D, 0x56, 0x42, 0x40};// partial — с отрывом — 40Ч — все состояния
        private  byte[] RUSSIAN_CHAR_SET = new byte[]{0x1B, 0x74, 0x11};
        /// <summary>
        /// FONT_SIZE and LEFT_MARGIN stay null until the first Print call, which rebuilds both from
        /// the client settings on every call.
        /// </summary>
        private  byte[] FONT_SIZE;
        private  byte[] INIT = new byte[]{0x1B, 0x40};
        private  byte[] LEFT_MARGIN;
        private IPrinterProtocol protocol;
        System.Text.Encoding enc = Encoding.GetEncoding(866);
        public BAT500(string pname, ClientSettings clientSettings, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname, DeviceType.Printer, true)
        {
            // The defaults apply only when no settings are passed. Both branches set the timeouts
            // afterwards because PortSettingsSetter does not copy them.
            if (settings == null)
            {
                CPort.Parity = Parity.None;
                CPort.BaudRate = 19200;
                CPort.DtrEnable = true;
                CPort.RtsEnable = true;
                CPort.ParityReplace = (byte)1;
                CPort.ReadTimeout = 500;
                CPort.WriteTimeout = 1000;
            }
            else
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
                CPort.ReadTimeout = 500;
                CPort.WriteTimeout = 1000;
            }
            this.cs = clientSettings;
            // Without fiscalization, protocol stays null until something assigns Protocol. A
            // missing client settings object or a LeftMarginPaper of zero or less gives
            // Epson_Protocol a margin of 0.
            if (fiscalization != null)
            {
                if (cs != null && cs.LeftMarginPaper > 0)
                {
                    protocol = new Epson_Protocol(fiscalization, cs.LeftMarginPaper);
                
                }
                else 
                {
                    protocol = new Epson_Protocol(fiscalization, 0);
                        
                }
                
            }
        }
        /// <summary>
        /// Sends two queries and returns true only if the first gets exactly one byte back and the
        /// second gets any text. That first byte is returned as model, for example 0x20 for Wpk833
        /// or 0x27 for EpsonBAT500. Any exception gives false with model 0.
        /// </summary>
        public static bool RecognizeDevice(SerialPort sp, out byte model)
        {
            model = 0x0;
            try
            {
                // Pending bytes are read and dropped so that the one-byte count check below sees
                // only the reply to this query.
                if (sp.BytesToRead != 0)
                {
                    byte[] d1 = new byte[sp.BytesToRead];
                    sp.Read(d1, 0, d1.Length);
                }
                sp.Write(new byte[] { 0x1D, 0x49, 0x01 }, 0, 3);
                Thread.Sleep(100);
                // Two or more bytes, or none, after the 100 ms wait count as a different device.
                if (sp.BytesToRead == 1)
                {
                    byte b = (byte)sp.ReadByte();
                    sp.Write(new byte[] { 0x1D, 0x49, 0x03 }, 0, 3);
                    Thread.Sleep(100);
                    var s = sp.ReadExisting();
                    if (!string.IsNullOrEmpty(s))
                    {
                        model = b;
                        return true;
                    }
                }

            }
            catch { }
            return false;
        }
        /// <summary>
        /// Resets the printer, selects the character set and asks for status. Exceptions are
        /// swallowed, so a missing printer fails silently here.
        /// </summary>
        public void Init()
        {
            try
            {
                CPort.Write(INIT, 0, INIT.Length);
                Thread.Sleep(100);
                CPort.Write(RUSSIAN_CHAR_SET, 0, RUSSIAN_CHAR_SET.Length);
                Thread.Sleep(100);
                CPort.Write(STATE, 0, STATE.Length);
                Thread.Sleep(100);
                // The one-byte status reply is read and dropped so it is not taken as the answer
                // to a later query.
                if (CPort.BytesToRead == 1) CPort.ReadByte();
            }
            catch { }
        }

        public event PrinterEventHandler _OnChangePrinterStatus;

        /// <summary>
        /// Assigning through the setter replaces every handler already attached instead of adding
        /// one.
        /// </summary>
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
        /// Write order matters: the reset comes first because it clears the character set, margin
        /// and font settings sent after it. GetState runs even when a write throws.
        /// </summary>
        public void Print(string text)
        {
            try
            {
                int leftMargin = cs != null ? cs.LeftMarginPaper : 0;
                // With LeftMarginPaper 3 the margin byte is 24 and the font byte is 1; with 0 both
                // are 0. The byte cast wraps, so 32 gives 256, which becomes 0.
                this.LEFT_MARGIN = new byte[] { 0x1D, 0x4C, (byte)(leftMargin > 0 ? 8 * leftMargin : 0) };
                this.FONT_SIZE = new byte[] { 27, 77, (byte)(leftMargin > 0 ? 1 : 0) };
                byte[] data = Encoding.GetEncoding(866).GetBytes(text);
                CPort.Write(INIT, 0, INIT.Length);
                Thread.Sleep(30);
                CPort.Write(RUSSIAN_CHAR_SET, 0, RUSSIAN_CHAR_SET.Length);
                Thread.Sleep(30);
                CPort.Write(LEFT_MARGIN, 0, LEFT_MARGIN.Length);
                CPort.Write(FONT_SIZE, 0, FONT_SIZE.Length);
                CPort.Write(data, 0, data.Length);
                // A newline is added when the text does not already end in byte 10, so the cut
                // comes after the last line. For empty text this index throws; the catch swallows
                // it, and no cut is sent.
                if (data[data.Length - 1] != 10) CPort.Write(new byte[] { 0x0A }, 0, 1);
                CPort.Write(FEED_AND_CUT, 0, FEED_AND_CUT.Length);
            }
            catch { }
            GetState();
        }
        /// <summary>
        /// The base does nothing, so Print and PrintFakeFiscal report no status unless a subclass
        /// overrides this.
        /// </summary>
        public virtual void GetState()
        {}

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
        /// Unlike Print, this has no catch, so port errors reach the caller.
        /// </summary>
        public void SendCustomCharsToPrinter(byte[] data)
        { 
            CPort.Write( data, 0, data.Length);
            Thread.Sleep(30);
        }
        
        /// <summary>
        /// Data is sent as given, with no reset or character set, then a cut whose last byte
        /// differs from FEED_AND_CUT, then a status check.
        /// </summary>
        public void PrintFakeFiscal(byte[] data)
        {
            CPort.Write( data, 0, data.Length);
            Thread.Sleep(50);
            byte[] cut = new byte[]{0x1D,0x56,0x42,0x01};
            CPort.Write(cut, 0, cut.Length);                
            Thread.Sleep(50);
            GetState();
        }
        public void PrintBytes(byte[] data)
        {
        }
    }
}

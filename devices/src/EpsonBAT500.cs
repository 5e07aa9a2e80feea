/*
 * Epson model of the BAT500 printer: its probe accepts model byte 0x27, and its status check sends
 * two status queries and turns the two reply bytes into one PrinterStatus event.
 */
using System.IO.Ports;
using System.Threading;
using devices.HardBinding;
using pelranix;
using pelranix.Fiscal;

namespace devices
{
    public class EpsonBAT500 : BAT500
    {
        public EpsonBAT500(string pname, ClientSettings clientSettings, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname, clientSettings, settings, fiscalization)
        { }
        /// <summary>
        /// Uses the shared BAT500 probe; any other model byte, or a failed probe, gives false.
        /// </summary>
        public static bool ItsYour(SerialPort sp)
        {
            byte model;
            if (BAT500.RecognizeDevice(sp, out model))
                return (model == 0x27);
            return false;
        }

        /// <summary>
        /// Nothing is sent when no handler is attached. No reply to either query, or any exception,
        /// reports NotMount.
        /// </summary>
        public override void GetState()
        {
            if (OnChangePrinterStatus == null) return;
            try
            {
                CPort.Write(new byte[] { 16, 04, 04 }, 0, 3);
                Thread.Sleep(100);
                byte b = 0xFF;
                if (CPort.BytesToRead != 0)
                {
                    b = 0xFF;
                    // Only the first waiting byte is read; any further bytes stay in the buffer
                    // and can be read as the second reply.
                    b = (byte)CPort.BaseStream.ReadByte();
                }
                else
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    return;
                }
                CPort.Write(new byte[] { 16, 04, 03 }, 0, 3);
                Thread.Sleep(100);

                byte c = 0xFF;
                if (CPort.BytesToRead != 0)
                {
                    c = 0xFF;
                    c = (byte)CPort.BaseStream.ReadByte();
                }
                else
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    return;
                }
                // Jam has priority: c = 0x04 gives PaperJam whatever b is. With c = 0 and b =
                // 0x20, the result is NotPaper; with c = 0 and b = 0, it is OK.
                if ((c & 0x04) > 0)
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.PaperJam));
                else if ((b & 0x60) > 0)
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotPaper));
                }
                else
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.OK));
                }

            }
            catch
            {
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
            }
        }
    }
}

/*
 * Wpk833 printer on the BAT500 base. Its probe accepts model byte 0x20. Its status check sends the
 * same two queries as EpsonBAT500, with one difference: it drains all waiting bytes after the
 * first query and uses only the last of them.
 */
using System.IO.Ports;
using System.Threading;
using pelranix;
using pelranix.Fiscal;

namespace devices
{
    public class Wpk833 : BAT500
    {
        /// <summary>
        /// Scratch buffer for the first status reply; up to 4096 waiting bytes are read in one
        /// call.
        /// </summary>
        private byte[] readBuffer = new byte[4096];
        public Wpk833(string pname, ClientSettings clientSettings, devices.HardBinding.PortSettings settings = null, Fiscalization fiscalization=null)
            : base(pname, clientSettings, settings, fiscalization)
        { }
        public static bool ItsYour(SerialPort sp)
        {
            byte model;
            if (BAT500.RecognizeDevice(sp, out model))
                return (model == 0x20);
            return false;
        }


        public override void GetState()
        {
            if (OnChangePrinterStatus == null) return;
            try
            {
                CPort.Write(new byte[] { 16, 04, 04 }, 0, 3);
                Thread.Sleep(100);
                byte b = 255, c;
                if (CPort.BytesToRead != 0)
                {
                    b = 0xFF;
                    // All waiting bytes are read, and the last one is taken as the status, so
                    // earlier bytes cannot be mistaken for the reply. For example, if 12 34 07 is
                    // waiting, b is 0x07.
                    int x = CPort.Read(readBuffer, 0, 4096);
                    b = readBuffer[x - 1];
                }
                else
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    return;
                }
                CPort.Write(new byte[] { 16, 04, 03 }, 0, 3);
                Thread.Sleep(100);

                if (CPort.BytesToRead != 0)
                {
                    c = 255;
                    c = (byte)CPort.BaseStream.ReadByte();
                }
                else
                {
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                    return;
                }

                // Checked in this order: c = 0x04 gives PaperJam whatever b is; otherwise b = 0x40
                // gives NotPaper; otherwise the status is OK.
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
                // Any exception, including a failed write, is reported as NotMount.
                OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
            }
        }

    }
}

/*
 * Adapts a BasePayKioskDevice for printing. The constructor applies port settings if given and,
 * when fiscalization data is supplied, creates an OtherPrinter_Protocol with code page 866.
 * PrintBytes decodes raw bytes with that protocol's encoding and prints the resulting text, so the
 * protocol must be set first, either through the constructor or the Protocol setter. ItsYou
 * recognizes the device at 115200 baud.
 */
using devices.Protocols;
using System;
using System.Text;
using System.IO.Ports;
using devices;
using devices.HardBinding;
using pelranix.Fiscal;

namespace devices
{
    public class PayCTS2000K : BasePayKioskDevice
    {
        IPrinterProtocol protocol = null;

        public PayCTS2000K(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }

            if (fiscalization != null)
            {
                protocol = new OtherPrinter_Protocol(fiscalization);
                protocol.PrinterEncoding = Encoding.GetEncoding(866);
            }
        }

        public static bool ItsYou(SerialPort sp, out string about)
        {
            return BasePayKioskDevice.RecognizeDevice(sp, out about, 115200);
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

        /// <summary>
        /// Accepts the data and does nothing with it; PrintFakeFiscal does the same.
        /// </summary>
        public void SendCustomCharsToPrinter(byte[] data)
        {
            // has no support for that
        }

        public void PrintFakeFiscal(byte[] data)
        {

        }

        public void PrintBytes(byte[] data)
        {
            String strToPrint = protocol.PrinterEncoding.GetString(data);
            Print(strToPrint);
        }
    }
}

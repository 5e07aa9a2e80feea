/*
 * Adapts a BaseYarusDevice as an IFakeFiscalPrinter. The constructor sets DeviceCode to 07 and
 * applies the given port settings, or else 19200 baud, DTR on and 100 ms read and write timeouts.
 * When fiscalization data is supplied it creates an OtherPrinter_Protocol with code page 1251, and
 * PrintBytes decodes bytes with that encoding and prints the text.
 */
using System;
using System.Text;
using devices.Protocols;

using System.IO.Ports;
using devices;
using devices.HardBinding;
using pelranix.Fiscal;

namespace devices
{
    public class StrichMiniFRK : BaseYarusDevice, IFakeFiscalPrinter
    {
        IPrinterProtocol protocol = null;

        public StrichMiniFRK(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            DeviceCode = 07;
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            else
            {
                CPort.BaudRate = 19200;
                CPort.DtrEnable = true;
                CPort.ReadTimeout = 100;
                CPort.WriteTimeout = 100;
            }

            if (fiscalization != null)
            {
                protocol = new OtherPrinter_Protocol(fiscalization);
                protocol.PrinterEncoding = Encoding.GetEncoding(1251);
            }
        }

        /// <summary>
        /// Switches the caller's port to 19200 baud with DTR on before recognition; the port keeps
        /// these settings after the method returns, whatever the result.
        /// </summary>
        public static bool ItsYou(SerialPort sp, out string about)
        {
            sp.BaudRate = 19200;
            sp.DtrEnable = true;
            if (BaseYarusDevice.RecognizeDevice(sp, out about))
            {
                return true;
            }
            return false;
        }

        // IFakeFiscalPrinter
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
            // has no support for that
        }

        public void PrintFakeFiscal(byte[] data)
        {

        }

        /// <summary>
        /// Needs protocol to be set, either through a fiscalization argument or the Protocol
        /// setter.
        /// </summary>
        public void PrintBytes(byte[] data)
        {
            String strToPrint = protocol.PrinterEncoding.GetString(data);
            Print(strToPrint);
        }
    }
}

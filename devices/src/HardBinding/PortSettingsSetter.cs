/*
 * Copies baud rate, data bits, DTR, RTS, parity, parity replacement, stop bits and encoding from a
 * PortSettings object onto a SerialPort. It does nothing when either is null. If one setter
 * throws, the rest are skipped and the earlier ones stay applied, with no error reported. Timeouts
 * are not copied, so callers set them afterwards.
 */
using System.Text;
using System.IO.Ports;

namespace devices.HardBinding
{
    public static class PortSettingsSetter
    {
        public static void SetPortSettings(SerialPort port, PortSettings settings)
        {
            try
            {
                if (settings != null && port != null)
                {
                    port.BaudRate = settings.BaudRate;
                    port.DataBits = settings.DataBits;
                    port.DtrEnable = settings.DtrEnable;
                    port.RtsEnable = settings.RtsEnable;
                    port.Parity = settings.Parity;
                    port.ParityReplace = settings.ParityReplace;
                    port.StopBits = settings.StopBits;
                    port.Encoding = settings.Encoding;
                }
            }
            catch { }
        }
    }
}

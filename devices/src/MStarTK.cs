/*
 * Bill acceptor device using the Yarus protocol base. It sets up the port and exposes a static
 * probe. It can also send one fixed cutter configuration command, whose error byte and message are
 * kept in the device's last-error fields.
 */
using System.IO.Ports;
using devices.HardBinding;

namespace devices
{
    public class MStarTK : BaseYarusDevice
    {
        /// <summary>
        /// DeviceCode is set to BillAcceptor, and m_NeedFeed is turned off. The 57600 baud rate and
        /// 100 ms timeouts apply only when no settings are given.
        /// </summary>
        public MStarTK(string pname, PortSettings settings = null)
            : base(pname)
        {
            DeviceCode = (byte)DeviceType.BillAcceptor;
            m_NeedFeed = false;
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            else
            {
                CPort.BaudRate = 57600;
                CPort.DtrEnable = true;
                CPort.ReadTimeout = 100;
                CPort.WriteTimeout = 100;
            }
        }
        /// <summary>
        /// The port is switched to 57600 baud with DTR before the shared recognition, so this
        /// changes the probed port's settings.
        /// </summary>
        public static bool ItsYou(SerialPort sp, out string about)
        {
            sp.BaudRate = 57600;
            sp.DtrEnable = true;
            return BaseYarusDevice.RecognizeDevice(sp, out about);
        }
        public bool SetMStartCutterOption()
        {
            // The request bytes are sent exactly as listed. The result is whatever ExecuteCommand
            // returns, called with 500 as its last argument.
            byte[] req = new byte[] { 0x02, 0x0A,  0x1E, 0x1E, 0x00, 0x00, 0x00, 0x01, 0x01, 0x00, 0x16, 0x01, 0x1D };
            byte[] data;
            bool res = BaseYarusDevice.ExecuteCommand(CPort, req, out data, out  m_last_err_byte,out m_last_err_msg, 500);
            return res;
        }
    }
}

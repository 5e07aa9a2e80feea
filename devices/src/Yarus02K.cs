using System.IO.Ports;
using devices.HardBinding;
using pelranix.Fiscal;





namespace devices
{
    public class Yarus02K : BaseYarusDevice
    {
        public Yarus02K(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            // DeviceCode is static on BaseYarusDevice, so the last constructed Yarus-family device
            // sets it for all.
            BaseYarusDevice.DeviceCode = 0xF8;

            this.m_NeedFeed = false;

            if (settings != null)
                PortSettingsSetter.SetPortSettings(CPort, settings);
        }

        /// <summary>
        /// Производит опознание целевого устройства в указанном СОМ-порту
        /// </summary>
        /// <param name="sp"></param>
        /// <returns>true - устройство найдено; false - устройство не найдено</returns>
        public static new bool ItsYou(SerialPort sp, out string about)
        {

            // Forces 115200 baud and DTR on the port before detection; the port keeps these
            // changes.
            sp.BaudRate = 115200;
            sp.DtrEnable = true;

            return RecognizeDevice(sp, out about);
        }
    }
}

/*
 * Sets up the shared Yarus device base for device code 0xF4, with port defaults, and provides a
 * port probe.
 */
using System.IO.Ports;
using devices.HardBinding;
using pelranix.Fiscal;



namespace devices
{
    public class StrichKioskFRK : BaseYarusDevice
    {
        public StrichKioskFRK(string pname, PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            // DeviceCode is static on BaseYarusDevice, so constructing a Yarus02K afterwards
            // changes it to 0xF8 for every instance.
            BaseYarusDevice.DeviceCode = 0xF4;

            this.m_NeedThrowCheck = true;
            
            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
            else
            {
                CPort.BaudRate = 115200;
                CPort.DtrEnable = true;
                CPort.ReadTimeout = 100;
                CPort.WriteTimeout = 100;
            }
        }

        /// <summary>
        /// Производит опознание целевого устройства в указанном СОМ-порту
        /// </summary>
        /// <param name="sp"></param>
        /// <returns>true - устройство найдено; false - устройство не найдено</returns>
        public static new bool ItsYou(SerialPort sp, out string about)
        {
            // The probed port is forced to 115200 baud with DTR on before RecognizeDevice runs.
            // The new modifier hides the base ItsYou.
            sp.BaudRate = 115200;
            sp.DtrEnable = true;
            
            return RecognizeDevice(sp, out about);
        }
    }
}

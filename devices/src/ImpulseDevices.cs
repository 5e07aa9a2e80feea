/*
 * Declares two fiscal devices on BaseYarusDevice that differ only in the device code they assign.
 * Both use the given port settings or default to 115200 baud, DTR on and 100 ms timeouts. Each has
 * a static ItsYou probe that sets the baud rate and DTR on the port and hands recognition to
 * BaseYarusDevice.RecognizeDevice.
 */
using System;
using pelranix;
using pelranix.Fiscal;
using ClientServer;
namespace devices
{
    public class StrichLightFRK : BaseYarusDevice
    {
        public StrichLightFRK(String pname, devices.HardBinding.PortSettings settings = null ,Fiscalization fiscalization = null)
            : base(pname)
        {
            // DeviceCode is assigned through the type name, so it is static and shared: the most
            // recent constructor call of either class decides its value.
            BaseYarusDevice.DeviceCode = 0xFC;

            if (settings != null)
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }
            else
            {
                // Установка параметров порта
                this.CPort.BaudRate = 115200;
                this.CPort.DtrEnable = true;
                this.CPort.ReadTimeout = 100;
                this.CPort.WriteTimeout = 100;
            }
        }
        /// <summary>
        /// Поиск устройства 
        /// </summary>
        /// <param name="sp">port parametrs</param>
        public static bool ItsYou(System.IO.Ports.SerialPort sp, out String about)
        {
            // Changes the caller's port in place before the probe; the port keeps these values
            // afterwards.
            sp.BaudRate = 115200;
            sp.DtrEnable = true;
            return BaseYarusDevice.RecognizeDevice(sp, out about);
        }
       
    }
    public class StrichFRK : BaseYarusDevice
    {
        public StrichFRK(String pname, devices.HardBinding.PortSettings settings = null, Fiscalization fiscalization = null)
            : base(pname)
        {
            // Assigns the same static field as StrichLightFRK, with a different value.
            BaseYarusDevice.DeviceCode = 4;
            if (settings != null)
            {
                devices.HardBinding.PortSettingsSetter.SetPortSettings(this.CPort, settings);
            }
            else
            {
                // Установка параметров порта
                this.CPort.BaudRate = 115200;
                this.CPort.DtrEnable = true;
                this.CPort.ReadTimeout = 100;
                this.CPort.WriteTimeout = 100;
            }
        }
        /// <summary>
        /// Поиск устройства 
        /// </summary>
        /// <param name="sp">port parametrs</param>
        public static bool ItsYou(System.IO.Ports.SerialPort sp, out String about)
        {
            // The same steps as StrichLightFRK.ItsYou.
            sp.BaudRate = 115200;
            sp.DtrEnable = true;
            return BaseYarusDevice.RecognizeDevice(sp, out about);
        }
       
    }
}

/*
 * Printer on a named port whose constructor applies the optional serial settings to the port, and
 * otherwise keeps it as the base constructor left it.
 */
using devices;
using devices.HardBinding;
using pelranix;
using pelranix.Fiscal;

namespace devices
{
    public class FPrint55K : BasePayKioskDevice
    {
        public FPrint55K(string pname, PortSettings settings = null, Fiscalization fiscalization = null) : base(pname)
        {

            if (settings != null)
            {
                PortSettingsSetter.SetPortSettings(CPort, settings);
            }
        }
    }
}

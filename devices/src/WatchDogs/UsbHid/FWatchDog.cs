/*
 * Watchdog feature byte codes: get or set action, power on or off.
 */
using System.IO.Ports;

namespace devices.WatchDogs.UsbHid
{
  public enum FeatureAction : byte
  {
    GetState = 0x7e, SetState = 0xe7
  }
  public enum FeatureState : byte
  {
     PowerOn=0x00, PowerOff=0x19
  }
}

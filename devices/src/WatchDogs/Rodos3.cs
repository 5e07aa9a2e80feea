/*
 * Drives a USB HID device used as a watchdog by writing and reading feature reports. The
 * constructor picks the first HID device whose manufacturer and product strings are in the lists
 * and connects to it. Any failure there is logged and leaves the object unconnected instead of
 * throwing. PowerOn and PowerOff each write a command, then read the state back through CurState
 * to confirm it. ClearGSM switches off, waits two seconds and switches on again.
 */
using System;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using pelranix;

using devices.WatchDogs.UsbHid;

namespace devices.WatchDogs
{
    public class Rodos3 : IWatchDog
    {
        static readonly string[] Products = new[] { "RODOS-3" };
        static readonly string[] Manufactures = new[] { "www.masterkit.ru", "www.olimp-z.ru" };

        HIDUSBDevice RodosDevice;

        public Rodos3()
        {
            try
            {
                // FirstOrDefault takes the first match in browse order, so when several matching
                // devices are attached only one is used.
                var dev = HIDBrowse.Browse().Where(x => Manufactures.Contains(x.Manufacturer) && Products.Contains(x.Product)).FirstOrDefault();

                if (dev == null)
                    throw new Exception("WatchDog not found");

                RodosDevice = new HIDUSBDevice(dev.Vid, dev.Pid);
                // RodosDevice is assigned before this check, so a failed connect leaves it
                // non-null while DeviceConnected may still report false.
                if (!RodosDevice.ConnectDevice())
                    throw new Exception("WatchDog not connected");

                Console.WriteLine(string.Format("WatchDog: {0}[{1}] connected", dev.Product, dev.Manufacturer));
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Rodos3() ", ex);
            }
        }

        public bool DeviceConnected
        {
            get { return RodosDevice != null && RodosDevice.ConnectionState; }
        }

        bool? CurState
        {
            get
            {
                if (DeviceConnected)
                {
                    // Byte 0 is left at zero and byte 1 carries the query code 0x7E.
                    var fBuf = new byte[RodosDevice.FeatureReportByteLength];
                    fBuf[1] = 0x7E;
                    RodosDevice.WriteFeature(fBuf);
                    fBuf = RodosDevice.ReadFeature();
                    // Bytes 2 and 3 both 25 read as off (false), both 0 as on (true). Any other
                    // reply, or no connection, gives null.
                    if (fBuf[1] == 0x7E && fBuf[2] == 25 && fBuf[3] == 25) return false;
                    else if (fBuf[1] == 0x7E && fBuf[2] == 0 && fBuf[3] == 0) return true;
                }
                return null;
            }
        }
        bool PowerOff()
        {
            if (RodosDevice == null) return false;
            var fBuf = new byte[RodosDevice.FeatureReportByteLength];
            fBuf[1] = 0xE7;
            // 25 in byte 2 requests off, the same value CurState reads back for the off state.
            fBuf[2] = 25;
            RodosDevice.WriteFeature(fBuf);
            var res = CurState;
            // Succeeds only when the state read back is false; a null state counts as failure.
            return !(res ?? true);
        }

        bool PowerOn()
        {
            Console.WriteLine("Включаем!");
            if (RodosDevice == null) return false;
            var fBuf = new byte[RodosDevice.FeatureReportByteLength];
            fBuf[1] = 0xE7;
            fBuf[2] = 0;
            RodosDevice.WriteFeature(fBuf);
            var res = CurState;
            // Succeeds only when the state read back is true; a null state counts as failure.
            return res ?? false;
        }


        public bool Start() { return PowerOn(); }

        public bool Stop() { return PowerOff(); }

        public bool Life() { throw new Exception("В данном устройстве метод не поддерживается"); }

        public bool ClearGSM() 
        {
            PowerOff();
            // PowerOff's result is ignored and only PowerOn's is returned. The sleep keeps the
            // device off for two seconds in between.
            Thread.Sleep(TimeSpan.FromSeconds(2));
            return PowerOn();
        }

        public bool ResetPC() { throw new Exception("В данном устройстве метод не поддерживается"); }

        public void WorkCircle() { throw new Exception("В данном устройстве метод не поддерживается"); }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace ClientServer
{
    public static class MachineSigner
    {
        /// <summary>
        /// Uses the serial of drive C, or else of the first drive other than A or B; any failure,
        /// including no such drive, returns a fixed fallback string.
        /// </summary>
        public static string GetUniqueMachineKey()
        {
            try
            {
                List<string> drivers = Environment.GetLogicalDrives().Select(x => x.Substring(0, 1)).ToList();
                string driverLatter = "C";

                if (!drivers.Contains(driverLatter))
                {
                    driverLatter = drivers.Where(x => !"ab".Contains(x.ToLower())).First();
                }

                ManagementObject disk = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + driverLatter + ":\"");
                disk.Get();
                return disk["VolumeSerialNumber"].ToString();
            }
            catch
            {
                return "1245";
            }
        }
    }
}

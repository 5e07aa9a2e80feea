/*
 * Serializable device line that adds a watchdog model to the data kept by DeviceLine.
 */
using System;

namespace devices.HardBinding
{
    [Serializable]
    public class WatchDogLine:DeviceLine
    {
        public WatchDogModel Model { get; set; }

        public WatchDogLine():base()
        {
        }
    }
}

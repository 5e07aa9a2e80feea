/*
 * Abstract, serializable base that pairs a port name with a PortSettings value.
 */
using System;
using System.Diagnostics.CodeAnalysis; 
using System.IO.Ports;

namespace devices.HardBinding
{
    [Serializable]
    public abstract class DeviceLine
    {
        public string PortName { get; set; }

        public PortSettings Settings { get; set; }
    }
}

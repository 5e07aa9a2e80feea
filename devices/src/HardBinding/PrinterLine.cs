/*
 * Serializable device line entry that adds the printer model.
 */
using System;
using System.Xml.Serialization;

namespace devices.HardBinding
{
    [Serializable]
    public class PrinterLine : DeviceLine
    {
        public PrinterModel Model { get; set; }
        
    }
    
    
}

/*
 * Collects configured device lines into one slot per device kind and refuses a second line on a
 * COM port name already taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using pelranix;

namespace devices.HardBinding
{
    [Serializable]
    public class HardBindingModel
    {
        #region Public fields and properties

        public ValidatorLine Validator { get; internal set; }
        public PrinterLine Printer { get; internal set; }
        public CoinSolveLine CoinSolve { get; internal set; }
        public WatchDogLine WatchDog { get; internal set; }
        public HopperLine Hopper { get; internal set; }
        public DispenserLine Dispenser { get; internal set; }

        #endregion

        private List<string> UsedComPorts { get; set; }

        #region Public methods

        public HardBindingModel()
        {
            UsedComPorts = new List<string>();
        }

        /// <summary>
        /// Lines without settings or a port name are ignored silently. The port is recorded before
        /// the type tests, so a line matching none of the six types still blocks its port. A later
        /// line of the same kind on another port replaces the earlier slot value.
        /// </summary>
        public void AddDeviceLine(DeviceLine device)
        {
            if (device.Settings == null || string.IsNullOrEmpty(device.PortName))
                return;

            // List.Contains compares strings exactly, so names differing only in case count as
            // different ports.
            if (UsedComPorts.Contains(device.PortName))
                throw new DeviceBindExeption("Порт уже используется");
           
            UsedComPorts.Add(device.PortName);

            if (device is ValidatorLine)
                Validator = (ValidatorLine)device;

            if (device is PrinterLine)
                Printer = (PrinterLine)device;

            if (device is CoinSolveLine)
                CoinSolve = (CoinSolveLine)device;

            if (device is WatchDogLine)
                WatchDog = (WatchDogLine)device;

            if (device is HopperLine)
                Hopper = (HopperLine)device;

            if (device is DispenserLine)
                Dispenser = (DispenserLine)device;
        }

        #endregion

    }
}

using System;
using System.IO.Ports;
using devices.HardBinding;
using Tests.Pelranix;
using Xunit;

namespace Tests.Devices
{
    [Collection("WorkDir")]
    public class HardBindingTests
    {
        private static void LoadInNewDomain()
        {
            var v = HardBindingManager.Model.Validator;
            AppDomain.CurrentDomain.SetData("loaded", string.Format("{0} {1} {2} {3}", HardBindingManager.IsReady, v.Model == ValidatorModel.CCNet, v.PortName, v.Settings.BaudRate));
        }

        /// <summary>
        /// The binding saved by the settings window is read back when the program starts (a new domain here).
        /// </summary>
        [Fact]
        public void BindingModelIsSavedAndLoaded()
        {
            WorkDir.Fresh();
            var model = new HardBindingModel();
            model.AddDeviceLine(new ValidatorLine { Model = ValidatorModel.CashCodeSM, PortName = "COM3", Settings = new PortSettings { BaudRate = 9600, Parity = Parity.None, StopBits = StopBits.One, DataBits = 8 } });
            Assert.Throws<DeviceBindExeption>(() => model.AddDeviceLine(new PrinterLine { Model = PrinterModel.CustomVKP80, PortName = "COM3", Settings = new PortSettings() }));
            HardBindingManager.Serialize(model);

            var domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(LoadInNewDomain);
            Assert.Equal("True True COM3 9600", domain.GetData("loaded"));
            AppDomain.Unload(domain);
        }
    }
}

using System.Collections.Generic;
using System.IO.Ports;
using devices;
using devices.PinPad;
using Xunit;

namespace Tests.Devices
{
    public class WatchDogPinPadTests
    {
        /// <summary>
        /// Stand-in watchdog board: every "OSP" command is answered with 05h
        /// </summary>
        [Fact]
        public void WatchDogStartLifeStop()
        {
            var commands = new List<byte>();
            using (var pair = new PtyPair(p =>
            {
                var cmd = PtyPair.Read(p, 4);
                if (cmd[0] != 'O' || cmd[1] != 'S' || cmd[2] != 'P')
                    return;
                lock (commands) commands.Add(cmd[3]);
                p.Write(new byte[] { 0x05 }, 0, 1);
            }))
            {
                IWatchDog watchDog = new VELRELIN1(pair.DriverPort);
                Assert.True(watchDog.Start() && watchDog.Life() && watchDog.Stop());
                Assert.Equal(new byte[] { 3, 5, 4 }, commands);
            }
        }

        /// <summary>
        /// Activation sends the address and enable frames (the stand-in pad acknowledges each); key codes arrive through
        /// SerialPort.DataReceived, which Mono does not raise, so the key mapping is checked directly.
        /// </summary>
        [Fact]
        public void PinPadActivationAndKeys()
        {
            var received = new List<byte>();
            using (var pair = new PtyPair(p =>
            {
                var frame = PtyPair.Read(p, 11);
                lock (received) received.AddRange(frame);
                p.Write(new byte[] { 0x06 }, 0, 1);
            }))
            using (var pad = new PinPadKeyboard(pair.DriverPort))
            {
                pad.Activate();
                lock (received)
                    Assert.Equal(new byte[] { 0x02, 0x30, 0x30, 0x34, 0x35, 0x30, 0x33, 0x35, 0x03, 0x33, 0x34, 0x02, 0x30, 0x30, 0x34, 0x35, 0x30, 0x33, 0x33, 0x03, 0x33, 0x32 }, received);
            }
            Assert.Equal(PinPadKeys.CancelButton, PinPadKeysConverter.GetKey(0x1B));
            Assert.Equal(PinPadKeys.Digit_7, PinPadKeysConverter.GetKey(0x37));
            Assert.Equal(PinPadKeys.Btn_2, PinPadKeysConverter.GetKey(0x46));
        }

        /// <summary>
        /// A pad created after an activated one is disposed activates the device again.
        /// </summary>
        [Fact]
        public void PinPadActivatesAgainAfterDispose()
        {
            var received = new List<byte>();
            using (var pair = new PtyPair(p =>
            {
                var frame = PtyPair.Read(p, 11);
                lock (received) received.AddRange(frame);
                p.Write(new byte[] { 0x06 }, 0, 1);
            }))
            {
                using (var pad = new PinPadKeyboard(pair.DriverPort))
                    pad.Activate();
                using (var pad = new PinPadKeyboard(pair.DriverPort))
                    pad.Activate();
                lock (received)
                    Assert.Equal(44, received.Count);
            }
        }
    }
}

// Test plumbing: a socat pseudo-terminal pair. The driver opens DriverPort, the device stand-in
// answers on the other end. Mono needs stubs/ptyshim (LD_PRELOAD) to open a pty as a SerialPort.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace Tests.Devices
{
    public sealed class PtyPair : IDisposable
    {
        private readonly Process socat;
        private readonly Thread server;
        private volatile bool closed;
        public readonly string DriverPort;
        public readonly SerialPort Device;

        /// <summary>
        /// step reads one request from the device end and answers it; it runs until Dispose
        /// </summary>
        public PtyPair(Action<SerialPort> step)
        {
            var dir = Path.Combine(Path.GetTempPath(), "pty" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            DriverPort = Path.Combine(dir, "driver");
            var devicePort = Path.Combine(dir, "device");
            socat = Process.Start(new ProcessStartInfo("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", DriverPort, devicePort)) { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(DriverPort) && File.Exists(devicePort)); i++)
                Thread.Sleep(50);
            Device = new SerialPort(devicePort) { ReadTimeout = 200 };
            Device.Open();
            server = new Thread(() =>
            {
                while (!closed)
                    try { step(Device); }
                    catch (Exception) { }
            }) { IsBackground = true };
            server.Start();
        }

        public static byte[] Read(SerialPort port, int count)
        {
            var b = new byte[count];
            for (int i = 0; i < count; i++)
                b[i] = (byte)port.ReadByte();
            return b;
        }

        public void Dispose()
        {
            closed = true;
            server.Join(1000);
            Device.Close();
            socat.Kill();
            socat.WaitForExit(1000);
        }
    }
}

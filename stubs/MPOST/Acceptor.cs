// Stand-in for the MEI MPOST SDK (not available from any registry): the members CashFlow calls,
// speaking EBDS (omnibus poll, 9600 7E1) to a bill acceptor on a serial port.
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace MPOST
{
    public delegate void ConnectedEventHandler(object sender, EventArgs e);
    public delegate void StackedEventHandler(object sender, EventArgs e);
    public delegate void CashBoxAttachedEventHandler(object sender, EventArgs e);
    public delegate void CashBoxRemovedEventHandler(object sender, EventArgs e);

    public enum PowerUp { A, B, C, E }

    public enum DocumentType { None, NoValue, Bill, Barcode, Coupon }

    public class Bill
    {
        public double Value { get; internal set; }
        public string Country { get; internal set; }
    }

    public class Acceptor
    {
        private SerialPort port;
        private Thread poller;
        private volatile bool running;
        private byte ack;
        private readonly Bill[] notes = new Bill[8];

        public event ConnectedEventHandler OnConnected;
        public event StackedEventHandler OnStacked;
        public event CashBoxAttachedEventHandler OnCashBoxAttached;
        public event CashBoxRemovedEventHandler OnCashBoxRemoved;

        public bool AutoStack { get; set; }
        public bool EnableAcceptance { get; set; }
        public bool CashBoxAttached { get; private set; }
        public bool CapDeviceResets { get { return true; } }
        public bool CapDeviceType { get { return DeviceType != null; } }
        public bool CapVariantPN { get { return VariantPN != null; } }
        public string DeviceType { get; private set; }
        public string VariantPN { get; private set; }
        public DocumentType DocType { get; private set; }
        public Bill Bill { get; private set; }

        public void Open(string portName, PowerUp mode)
        {
            port = new SerialPort(portName, 9600, Parity.Even, 7, StopBits.One) { ReadTimeout = 300 };
            port.Open();
            running = true;
            poller = new Thread(Poll) { IsBackground = true };
            poller.Start();
        }

        public void Close()
        {
            running = false;
            if (poller != null) poller.Join(1000);
            port.Close();
        }

        /// <summary>Soft reset: extended command 0x60 with data 7F 7F 7F</summary>
        public void SoftReset()
        {
            lock (port) Send(0x60, 0x7F, 0x7F, 0x7F);
        }

        private void Poll()
        {
            bool connected = false, stacked = false;
            while (running)
            {
                try
                {
                    byte[] r;
                    lock (port)
                        r = Send(0x10, (byte)(EnableAcceptance ? 0x7F : 0), (byte)(AutoStack ? 0x10 : 0), 0);
                    if (!connected)
                    {
                        connected = true;
                        DeviceType = r[7].ToString();
                        VariantPN = r[8].ToString();
                        for (byte i = 1; i < 8; i++) notes[i] = QueryNote(i);
                        CashBoxAttached = (r[4] & 0x10) != 0;
                        OnConnected?.Invoke(this, EventArgs.Empty);
                    }
                    bool box = (r[4] & 0x10) != 0;
                    if (box != CashBoxAttached)
                    {
                        CashBoxAttached = box;
                        (box ? (Delegate)OnCashBoxAttached : OnCashBoxRemoved)?.DynamicInvoke(this, EventArgs.Empty);
                    }
                    bool nowStacked = (r[3] & 0x10) != 0;
                    if (nowStacked && !stacked)
                    {
                        int index = (r[5] >> 3) & 0x07;
                        Bill = notes[index];
                        DocType = Bill != null ? DocumentType.Bill : DocumentType.NoValue;
                        OnStacked?.Invoke(this, EventArgs.Empty);
                    }
                    stacked = nowStacked;
                }
                catch (TimeoutException) { }
                catch (Exception) { if (!running) break; }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Query Expanded Note (70 02 index): ISO code, 3-digit value, sign and 2-digit exponent
        /// </summary>
        private Bill QueryNote(byte index)
        {
            byte[] r;
            lock (port) r = Send(0x70, 0x02, 0, 0, 0, index);
            if (r.Length < 22 || r[10] != index) return null;
            var text = Encoding.ASCII.GetString(r, 11, 9);
            double value = int.Parse(text.Substring(3, 3)) * Math.Pow(10, (text[6] == '-' ? -1 : 1) * int.Parse(text.Substring(7, 2)));
            return new Bill { Country = text.Substring(0, 3), Value = value };
        }

        /// <summary>
        /// Frame: STX, length, control (type | ack toggle), data, ETX, XOR of length..data
        /// </summary>
        private byte[] Send(byte type, params byte[] data)
        {
            var frame = new byte[data.Length + 5];
            frame[0] = 0x02;
            frame[1] = (byte)frame.Length;
            frame[2] = (byte)(type | ack);
            data.CopyTo(frame, 3);
            frame[frame.Length - 2] = 0x03;
            for (int i = 1; i < frame.Length - 2; i++) frame[frame.Length - 1] ^= frame[i];
            port.DiscardInBuffer();
            port.Write(frame, 0, frame.Length);
            var head = new byte[2];
            head[0] = (byte)port.ReadByte();
            head[1] = (byte)port.ReadByte();
            var reply = new byte[head[1]];
            head.CopyTo(reply, 0);
            for (int i = 2; i < reply.Length; i++) reply[i] = (byte)port.ReadByte();
            ack ^= 1;
            return reply;
        }
    }
}

using System;
using System.IO.Ports;

namespace devices
{
    public abstract class ComPortDevice : IDisposable
    {
        protected SerialPort CPort;
        private string _CPortName;
        private DeviceType _DT;

        public DeviceType DT { get { return _DT; } }
        public string CPortName { get { return _CPortName; } }
        private ComPortDevice()
        {

        }

        /// <summary>
        /// Only Cim, ICTWallet, Hopper and CoinReceptacle get explicit line settings; other types
        /// keep the SerialPort defaults and derived classes adjust them afterwards.
        /// </summary>
        protected ComPortDevice(string pname, DeviceType type,bool needToOpen = true)
        {
            _DT = type;
            _CPortName = pname;
            CPort = new SerialPort(pname);

            if (type == DeviceType.Cim)
            {
                CPort.Parity = Parity.None;
                CPort.ReadTimeout = 10000;
                CPort.StopBits = StopBits.One;
                CPort.BaudRate = 9600;
                CPort.DataBits = 8;
                // This later assignment wins, so a Cim port reads with a 500 ms timeout, not
                // 10000.
                CPort.ReadTimeout = 500;
            }

            if (type == DeviceType.ICTWallet)
            {
                CPort.Parity = Parity.Even;
                CPort.ReadTimeout = 10000;
                CPort.StopBits = StopBits.One;
                CPort.BaudRate = 9600;
                CPort.DataBits = 8;
            }
            if (type == DeviceType.Hopper)
            {
                CPort.Parity = Parity.None;
                CPort.ReadTimeout = 10000;
                CPort.StopBits = StopBits.One;
                CPort.BaudRate = 19200;
                CPort.DataBits = 8;
            }
            if (type == DeviceType.CoinReceptacle)
            {
                CPort.Parity = Parity.None;
                CPort.ReadTimeout = 10000;
                CPort.StopBits = StopBits.One;
                CPort.BaudRate = 9600;
                CPort.DataBits = 8;
            }
            // A failed Open is swallowed, so the object is still built with a closed port and
            // later writes or reads fail instead.
            if (needToOpen) 
            try {

                CPort.Open();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// For Cim, write errors are ignored; for every other type they propagate to the caller.
        /// </summary>
        protected virtual void Write(byte[] command)
        {
            if (_DT == DeviceType.Cim)
            {
                try
                {
                    CPort.Write(command, 0, command.Length);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try 
                {
                    CPort.Write(command, 0, command.Length); 
                }
                catch (Exception ex) 
                {
                    throw ex;
                }
            }
        }
        /// <summary>
        /// For Cim, only the bytes already buffered are read when fewer than count are waiting, and
        /// errors are ignored; other types block on Read and rethrow.
        /// </summary>
        protected virtual void Read(byte[] answer, int count)
        {
            if (_DT == DeviceType.Cim)
            {
                try
                {
                           if (CPort.BytesToRead < count)
                           {
                               CPort.Read(answer, 0, CPort.BytesToRead);
                           }
                           else
                           {
                               CPort.Read(answer, 0, count);
                           }

                  
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try 
                {
                 
                    CPort.Read(answer, 0, count);
                }
                catch (Exception ex)
                {
                    throw ex; 
                }
            }
        }

        /// <summary>
        /// Each buffer is discarded only when it holds data.
        /// </summary>
        public virtual void ClearBuffer()
        {
            if (CPort.BytesToRead != 0) CPort.DiscardInBuffer();
            if (CPort.BytesToWrite != 0) CPort.DiscardOutBuffer();
        }

        public virtual void Dispose()
        {
            try
            {
                if (CPort != null) CPort.Dispose();
            }
            catch
            {
            }


        }


    }
}

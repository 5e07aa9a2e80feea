/*
 * Wraps a printer reached through the static AzimuthDllHelper rather than through its own serial
 * port. The constructor opens the printer port through the helper with a fixed password and
 * records success in IsOk. Print hands text to the helper, feeds and cuts, then reports the
 * helper's last state to the status handler. The static ItsYour opens the helper on a candidate
 * port name, asks for a serial number and closes the port again.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using pelranix;
using pelranix.Fiscal;
using devices.Protocols;

namespace devices
{
    using HardBinding;

    public class PrimIskra : ComPortDevice, IPrinter
    {
        private PrinterEventHandler printerStatusHandler;

        public bool IsOk { get; private set; }

        private string password = "AERF";

        /// <summary>
        /// Uses 9600 baud unless settings supply a rate. A non-zero result from OpenPort or an
        /// exception leaves IsOk false, and a non-zero code is logged.
        /// </summary>
        public PrimIskra(string pname, PortSettings settings = null)
            : base(pname, DeviceType.PRINTER, false)
        {
            int ret = 0;
            try
            {
                if (settings == null)
                {
                    ret = AzimuthDllHelper.OpenPort(password, pname, 9600);
                    IsOk = (ret == 0);
                }
                else
                {
                    ret = AzimuthDllHelper.OpenPort(password, pname, (int)settings.BaudRate);
                    IsOk = (ret == 0);
                }

                if (ret != 0)
                    Logs.AddToProgrammerLog(string.Format(string.Format("PrimIskra() error={0}", ret)));
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("AzimuthDllHelper.OpenPort()", ex);
                IsOk = false;
            }
        }

        public event PrinterEventHandler _OnChangePrinterStatus
        {
            add { printerStatusHandler = (PrinterEventHandler)Delegate.Combine(printerStatusHandler, value); }
            remove { printerStatusHandler = (PrinterEventHandler)Delegate.Remove(printerStatusHandler, value); }
        }

        /// <summary>
        /// Returns true only when the port opens and GetSerialNumber returns 0; about holds
        /// whatever serial text the helper produced. The port is closed only if it was opened here,
        /// and the probe always uses 9600 baud whatever the device settings are.
        /// </summary>
        public static bool ItsYour(System.IO.Ports.SerialPort sp, out string about)
        {
            about = string.Empty;
            bool opened = false;
            long res = 0;

            try
            {
                if (AzimuthDllHelper.OpenPort("AERF", sp.PortName, 9600) == 0)
                {
                    opened = true;

                    res = AzimuthDllHelper.GetSerialNumber(out about);
                    if (res != 0)
                        Logs.AddToProgrammerLog("AzimuthDllHelper.GetSerialNumber() = " + res);
                }
                else
                {
                    res = -1;
                }
            }
            catch (Exception e)
            {
                res = -1;
                Logs.AddToExceptionLog("PrimIskra.ItsYour()", e);
            }
            finally
            {
                if (opened)
                {
                    try
                    {
                        AzimuthDllHelper.ClosePort();
                    }
                    catch (Exception e)
                    {
                        Logs.AddToExceptionLog("AzimuthDllHelper.ClosePort()", e);
                    }
                }
            }

            return (res == 0);
        }

        /// <summary>
        /// A non-zero GetLastState result is logged and reported as NotMount. Otherwise
        /// AnalizeLastState decides the status sent to subscribers.
        /// </summary>
        private void GetState()
        {
            int sresult = AzimuthDllHelper.GetLastState();
            if (sresult != 0)
            {
                if (printerStatusHandler != null)
                    OnChangePrinterStatus(this, new EventArgsPrinter(PrinterStatus.NotMount));
                Logs.AddToProgrammerLog(string.Format("Azimuth steate error={0}", sresult));
            }
            else
            {
                PrinterStatus astate = AzimuthDllHelper.AnalizeLastState();
                if (printerStatusHandler != null)
                    OnChangePrinterStatus(this, new EventArgsPrinter(astate));
            }
        }

        /// <summary>
        /// Shares printerStatusHandler with the event, so setting it replaces every subscriber
        /// added through _OnChangePrinterStatus.
        /// </summary>
        public PrinterEventHandler OnChangePrinterStatus
        {
            get { return printerStatusHandler; }
            set { printerStatusHandler = value; }
        }

        /// <summary>
        /// Does nothing when the constructor failed to open the port. FeedAndCut runs only after a
        /// successful print, while GetState runs after either result code. Exceptions from the
        /// helper are logged, not thrown.
        /// </summary>
        public virtual void Print(string text)
        {
            if (!IsOk)
                return;
            try
            {
                int res = AzimuthDllHelper.Print(text);
                if (res == 0)
                {
                    res = AzimuthDllHelper.FeedAndCut(10);
                    if (res != 0)
                        Logs.AddToProgrammerLog(string.Format("Azimuth feed error={0}", res));
                }
                else
                {
                    Logs.AddToProgrammerLog(string.Format("Azimuth print error={0}", res));
                }
                GetState();
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("Ошибка печати", ex);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Cashregisters.TerminalFA;
using Common.Cashregisters;
using System.IO.Ports;

namespace devices
{
    public class Kit_Online : IOnlineFiscal54, ICashregister, IPrinter
    {
        /// <summary>
        /// Версия программного обеспечения
        /// </summary>
        public static string SoftVersion
        {
            get { return soft_version; }
        }
        private static string soft_version = string.Empty;

        /// <summary>
        /// The firmware version from detection is cached statically so SoftVersion serves every
        /// instance.
        /// </summary>
        public static bool ItsYour(SerialPort port, out string firmwareVersion)
        {
            firmwareVersion = string.Empty;
            bool res = KitOnlineFDevice.ItsYou(port, out firmwareVersion);
            soft_version = firmwareVersion;
            return res;
        }

        private KitOnlineFDevice dev;
        private bool initialized;
        private bool fiscalized;

        public Kit_Online(string pname, HardBinding.PortSettings settings = null)
        {
            dev = new KitOnlineFDevice(pname, string.Empty);
        }

        #region interface IOnlineFiscal54
        public bool IsFiscalized
        {
            get { return fiscalized; }
        }

        public string GetFiscalInformation()
        {
            if (initialized)
                return string.Format("RNM={0};FN={1}", dev.RNM, dev.FN);
            else
                return string.Empty;
        }

        public byte GetLastPrinterStatus()
        {
            return dev.LastPrinterStatus;
        }

        public bool PrintSingleLine(string line)
        {
            dev.PrintLine(line);
            return true;
        }


        /// <summary>
        /// True for zero or a single set bit, so a zero request requires the device default to be
        /// unambiguous.
        /// </summary>
        private bool IsOneBit(byte value)
        {
            return ((value & (value - 1)) == 0);
        }

        /// <summary>
        /// A nonzero tax or agent must overlap the device mask; a zero one is allowed only when the
        /// device mask has at most one bit set. Always false before Initialize succeeds.
        /// </summary>
        public bool TaxAgentCompare(byte tax, byte agent)
        {
            if (!initialized)
                return false;
            if (tax != 0)
            {
                if ((dev.DefaultTaxType & (TaxType)tax) == 0)
                    return false;
            }
            else
            {
                if (!IsOneBit((byte)dev.DefaultTaxType))
                    return false;
            }

            if (agent != 0)
            {
                if ((dev.AgentMaskByte & (byte)agent) == 0)
                    return false;
            }
            else
            {
                if (!IsOneBit(dev.AgentMaskByte))
                    return false;
            }
            return true;
        }
        #endregion

        #region interface ICashregister
        public CashregisterStateEnum MoneyCountersPrint()
        {
            return dev.PrintMoneyCounters();
        }

        public CashregisterStateEnum OpenSessionManual()
        {
            return dev.OpenSessionManual();
        }

        public CashregisterStateEnum CloseSessionManual()
        {
            return dev.CloseSessionManual();
        }

        public CashregisterStateEnum PrintMoneyCounters()
        {
            return dev.PrintMoneyCounters();
        }

        public void Check(List<CalculationSubject> subjects, string text, byte agentMask = 0x00, byte taxMask = 0x00)
        {
            dev.Check(subjects, text, agentMask, taxMask);
        }

        public CashregisterStateEnum GetCashregisterStatus()
        {
            return dev.GetCashregisterStatus();
        }

        public CashregisterStateEnum Validate()
        {
            return dev.Validate();
        }

        /// <summary>
        /// Normal and open or exceeded sessions mean a fiscalized register; a non-fiscalized one is
        /// initialized only. Other states leave both flags as they were.
        /// </summary>
        public CashregisterStateEnum Initialize()
        {
            CashregisterStateEnum res = dev.Initialize();
            switch (res)
            {
                case CashregisterStateEnum.Normal:
                case CashregisterStateEnum.SessionExceeded:
                case CashregisterStateEnum.SessionOpened:
                    initialized = fiscalized = true;
                    break;
                case CashregisterStateEnum.CashregisterNotFiscalized:
                    initialized = true;
                    break;
            }
            return res;
        }
        #endregion

        #region interface IPrinter
        public event PrinterEventHandler _OnChangePrinterStatus;
        public PrinterEventHandler OnChangePrinterStatus
        {
            get
            {
                return _OnChangePrinterStatus;
            }
            set
            {
                _OnChangePrinterStatus = value;
            }
        }

        public void Print(string text)
        {
            try
            {
                // Empty lines are dropped by the split, so blank spacer lines are not printed.
                string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in lines)
                    dev.PrintLine(s);
                dev.Cut();
            }
            catch (Exception ex)
            { pelranix.Logs.AddToExceptionLog("KitOnlineF.Print()", ex); }
        }

        #endregion

    }
}

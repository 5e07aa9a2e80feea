using System;
using pelranix;
using pelranix.Fiscal;

namespace devices
{
    /// <summary>
    /// Умеет сообщать код ошибки ФР.
    /// </summary>
    public class PuloonEventArgs : EventArgs
    {
        public int ErrorCode { get; private set; }
        /// <summary>
        /// Carries the numeric error code from the device.
        /// </summary>
        public PuloonEventArgs(int err_code)
        {
            this.ErrorCode = err_code;
        }
    }
}

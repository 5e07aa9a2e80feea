using System;

namespace WinClient.Core.Printers
{
    /// <summary>
    /// Не удалось построить печатную форму чека; печатный воркер такую ошибку пропускает молча
    /// </summary>
    public class FailedCreateReportException : Exception
    {
        public FailedCreateReportException(string message)
            : base(message)
        { }

        public FailedCreateReportException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}

using System;

namespace WinClient.Core.Exceptions
{
    /// <summary>
    /// Ошибка воркера, текст которой показывается пользователю (AbstractWorker кладёт его в ActionResult)
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message)
            : base(message)
        { }

        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}

/*
 * Exception type whose only constructor takes a message and an inner exception.
 */
using System;

namespace WinClient.Core.Exceptions
{
    public class DataLayerException : Exception
    {
        public DataLayerException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}

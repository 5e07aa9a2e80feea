/*
 * Exception that carries only a message, which it passes straight to the base Exception
 * constructor.
 */
using System;

namespace WinClient.Core.Exceptions
{
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message) : base(message)
        {

        }
    }
}

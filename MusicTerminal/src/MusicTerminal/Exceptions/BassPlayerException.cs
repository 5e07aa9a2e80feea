/*
 * Exception carrying only a message, handed unchanged to the base Exception.
 */
using System;

namespace MusicTerminal.Exceptions
{
    public class BassPlayerException : Exception
    {
        public BassPlayerException(string message)
            : base(message)
        {

        }
    }
}

/*
 * Exception that carries only a message, passed unchanged to the base Exception.
 */
using System;

namespace MusicTerminal.Exceptions
{
	public class ConfigurationMissingException : Exception
	{
		public ConfigurationMissingException (string message) : base(message)
		{
		}
	}
}

/*
 * Exception that carries a cashregister state in addition to the error message.
 */
using System;

namespace Common.Cashregisters
{
	public class CashregisterException : Exception
	{
		public CashregisterStateEnum State { get; private set; }
		public CashregisterException(CashregisterStateEnum state, string error) : base(error)
		{
			State = state;
		}
	}
}

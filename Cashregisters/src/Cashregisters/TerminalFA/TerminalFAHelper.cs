/*
 * Translates terminal results into the shared cash register state and chooses a default tax from a
 * raw byte.
 */
using Cashregisters.TerminalFA.Types;

using Common.Cashregisters;


namespace Cashregisters.TerminalFA
{
	internal static class TerminalFAHelper
	{
		/// <summary>
		/// Zero maps to Regular. Only the printer, fiscal storage connection and waiting-time codes
		/// have their own states, and every other code becomes UnknownError.
		/// </summary>
		public static CashregisterStateEnum ConvertState(this ErrorCode code)
		{
			if (code == 0)
			{
				return CashregisterStateEnum.Regular;
			}

			if (code == ErrorCode.WrongStatePrinter)
			{
				return CashregisterStateEnum.PrinterError;
			}

			if (code == ErrorCode.FiscalStorageNoConnect)
			{
				return CashregisterStateEnum.FiscalStorageNoConnection;
			}

			return code == ErrorCode.WaitingTimeExceeded ? CashregisterStateEnum.OFDWaitingTimeExceeded : CashregisterStateEnum.UnknownError;
		}

		/// <summary>
		/// Получает налоговую ставку по умолчанию
		/// </summary>
		public static TaxType GetDefaultTax(byte taxes)
		{
			// Any nonzero byte is cast directly to TaxType without being checked against the
			// defined members.
			if (taxes > 0)
			{
				return (TaxType) taxes;
			}
			return TaxType.Unknown;
		}
	}
}

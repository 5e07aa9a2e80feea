namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Признак предмета расчета (тег 1212)
	/// </summary>
	public enum SubjectPaymentType : byte
	{
		Payment = 10
	}
}

namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Состояние принтера, байт 19 ответа на запрос статуса
	/// </summary>
	public enum TerminalFAPrinterStatus : byte
	{
		OK = 1,
		On = OK
	}
}

namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Фаза жизни ФН, байт 1 ответа на запрос статуса ФН (хранится как есть)
	/// </summary>
	public enum FiscalStorageLifePhase : byte
	{
	}
}

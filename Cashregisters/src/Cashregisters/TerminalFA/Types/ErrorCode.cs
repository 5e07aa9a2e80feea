using System.ComponentModel;

namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Код ошибки из второго байта ответа (первый байт ответа не ноль)
	/// </summary>
	public enum ErrorCode : byte
	{
		[Description("Ошибок нет")]
		OK = 0x00,
		[Description("Неизвестная команда или неверный формат посылки")]
		InvalidFormat = 0x01,
		[Description("Исчерпан ресурс ожидания передачи сообщения в ОФД")]
		WaitingTimeExceeded = 0x15,
		[Description("Продолжительность смены более 24 часов")]
		Session24 = 0x16,
		[Description("Нет связи с ФН")]
		FiscalStorageNoConnect = 0x30,
		[Description("Неверное состояние печатающего устройства")]
		WrongStatePrinter = 0x31,
		[Description("Неизвестная ошибка")]
		UnknownError = 0xFF
	}
}

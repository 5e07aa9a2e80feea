namespace Common.Cashregisters
{
	/// <summary>
	/// Состояние кассы. Разные части программы называют одно состояние по-разному,
	/// такие имена заведены как синонимы с тем же значением.
	/// </summary>
	public enum CashregisterStateEnum
	{
		/// <summary>Касса готова, операция выполнена</summary>
		Regular = 0,
		Normal = Regular,
		Succeded = Regular,
		Success = Regular,
		Nothing = Regular,
		/// <summary>Касса не отвечает</summary>
		NoAnswer,
		NotWorking = NoAnswer,
		/// <summary>ФН не фискализирован</summary>
		NotFiscally,
		CashregisterNotFiscalized = NotFiscally,
		/// <summary>Касса не инициализирована</summary>
		InitError,
		NeedInitialize = InitError,
		/// <summary>Ошибка принтера, его статус читается отдельно</summary>
		PrinterError,
		Error = PrinterError,
		UnknownError,
		/// <summary>Исчерпан ресурс ожидания передачи сообщения в ОФД</summary>
		OFDWaitingTimeExceeded,
		DataTransfer = OFDWaitingTimeExceeded,
		/// <summary>Нет связи с ФН</summary>
		FiscalStorageNoConnection,
		FNError = FiscalStorageNoConnection,
		/// <summary>Смена открыта</summary>
		SessionOpened,
		StillWorking = SessionOpened,
		/// <summary>Смена превысила 24 часа</summary>
		SessionExceeded,
		ShiftExpired = SessionExceeded,
		/// <summary>Проверка ещё не выполнялась</summary>
		Idle
	}
}

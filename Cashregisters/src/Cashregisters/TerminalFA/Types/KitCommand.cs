namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Байт команды, идущий в кадре за длиной (кадр: B6 29, длина, команда, данные, CRC)
	/// </summary>
	public enum KitCommand : byte
	{
		GetStatus = 0x01,
		GetFirmwareVersion = 0x03,
		GetFiscalStorageState = 0x08,
		RegistrationParameters = 0x0A,
		GetCurrentSessionParameters = 0x10,
		BeginOpenSession = 0x11,
		OpenSession = 0x12,
		BeginCloseSession = 0x13,
		CloseSession = 0x14,
		BeginCheck = 0x15,
		Check = 0x16,
		PrintMoneyCounters = 0x19,
		CancelDocument = 0x1F,
		CheckPosition = 0x2B,
		AgentData = 0x2C,
		PaymentData = 0x2D,
		TransferCashierData = 0x2F,
		Print = 0x40,
		Cut = 0x41
	}
}

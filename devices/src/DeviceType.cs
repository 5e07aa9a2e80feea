/*
 * Device categories numbered 0 to 9; alias names such as KKM, BillAcceptor or LCDM10 carry the
 * same numbers, so they compare equal to their base names.
 */
namespace devices
{
	public enum DeviceType:byte
	{
		Wallet = 0,
    ICTWallet = 1,
    Modem = 2,
    Printer = 3,
    CoinReceptacle = 4,
    Hopper = 5,
    WatchDog = 6,
    Dispenser = 7,
    Cim = 8,
    None = 9,
    // другие имена тех же типов
    KKM = Printer, PRINTER = Printer, printer = Printer, PrinterRod80mm = Printer,
    BillAcceptor = Wallet, BillValidator = ICTWallet,
    CoinSolve = CoinReceptacle, Validator = CoinReceptacle, coinAddapter = CoinReceptacle,
    LCDM10 = Dispenser, WDT = WatchDog,
	}
}

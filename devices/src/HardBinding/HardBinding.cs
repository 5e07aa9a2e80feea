/*
 * Model enums for each device category, where 0 is always None with a noXxx alias.
 */
namespace devices.HardBinding
{
  /// <summary>
  /// Numbering differs from devices.DeviceType: Printer is 1 here but 3 there, so casting between
  /// the two changes the meaning.
  /// </summary>
  public enum DeviceType : byte
  {
    Validator = 0, Printer = 1, WatchDog = 2, CoinSolve = 3, Hopper = 4
  }

	public enum ValidatorModel : byte
	{ 
		None = 0, 
		CCNet = 1,
		JCM = 2, 
		ICT = 3, 
		CashFlow = 4,
		NV = 5,
		noValidator = None,
		CashCodeSM = CCNet
	}

	public enum PrinterModel : byte 
	{ 
		/// <summary>
		/// Only AV268 has an explicit value; the rest count up, so CBM1000t2 is 2 and TerminalFA is
		/// 27. Codes up to 12 match the Printers enum, later ones do not.
		/// </summary>
		None = 0, AV268 = 1, CBM1000t2, CitizenCPP8001, CitizenCST2000, CitizenPPU231, CitizenPPU700, 
		CustomTG2480, CustomVKP80, KP312, StarTSP700, StarTSP700II, Swecoin2010, PayVKP, PayPPU, 
		PayCTS, Yarus01K, Yarus02K, StrichMiniFRK, StrichKioskFRK, StrichComboFRK, StrichLightFRK, 
		StrichFRK, EpsonEUT422, MStarTK, Wpk833, IskraPrim, TerminalFA,
		noPrinter = None,
	}

	public enum WatchDogModel : byte
	{
		None = 0,
		VELRELIN1 = 1,
		noWatchDog = None,
	}

	public enum CoinSolveModel : byte
	{
		None = 0, EU2 = 1, EU9 = 2, NRI13 = 3, Microcoin = 4, SCA1 = 5, MEI = 6, ICT = 7,
		noCoinSolve = None, NRI = NRI13, MSC = Microcoin, Smart = SCA1
	}

	public enum HopperModel : byte
	{
		None = 0, MKII = 1,
		noHopper = None, CubeHopperMKII = MKII
	}

  public enum DispenserModel : byte
  {
    /// <summary>
    /// CubeHopperMKII is 3 here but 1 in HopperModel.
    /// </summary>
    None = 0, LCDM1000 = 1, LCDM2000 = 2, CubeHopperMKII = 3, KalyaevskayMk11 = 4,
    noDispenser = None
  }
}

/*
 * Holds the dispenser line description and static helpers that turn a free-text model name into a
 * device model enum value. Each helper tests the name with case-sensitive substring checks and
 * returns the None member when nothing matches. A null name makes the first Contains call throw.
 * The validator lookup lets the last matching check win, while the others return on the first
 * match, so the order of checks decides names that contain several keys.
 */
using System;

namespace devices.HardBinding
{
	/// <summary>
	/// Класс, описывающий линию выдачи купюр
	/// </summary>
	[Serializable]
	public class DispenserLine : DeviceLine
	{
		/// <summary>
		/// Модель кассеты
		/// </summary>
		public DispenserModel Model { get; set; }
	}

	/// <summary>
	/// Класс, предоставляющий методы для работы перечисением моделей устройств
	/// </summary>
	public static class ConverterType
	{
		/// <summary>
		/// Получить модель купюроприемника
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static ValidatorModel GetValidatorModel(string modelName)
		{
			// No check returns early, so each later match overwrites an earlier one; for example,
			// a name containing both "CCNet" and "NV" yields NV.
			ValidatorModel type = ValidatorModel.None;
			if (modelName.Contains("CCNet"))
				type = ValidatorModel.CCNet;
			if (modelName.Contains("ICT/Matrix"))
				type = ValidatorModel.ICT;
			if (modelName.Contains("JCM"))
				type = ValidatorModel.JCM;
			if (modelName.Contains("CashFlow"))
				type = ValidatorModel.CashFlow;
			if (modelName.Contains("NV"))
				type = ValidatorModel.NV;

			return type;
		}
		
		/// <summary>
		/// Получить модель принтера
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static PrinterModel GetPrinterModel(string modelName)
		{
			PrinterModel type = PrinterModel.None;

			if (modelName.Contains("AV268"))
				return PrinterModel.AV268;
			if (modelName.Contains("CBM1000t2"))
				return PrinterModel.CBM1000t2;
			if (modelName.Contains("CitizenCPP8001"))
				return PrinterModel.CitizenCPP8001;
			if (modelName.Contains("CitizenCST2000"))
				return PrinterModel.CitizenCST2000;
			if (modelName.Contains("CitizenPPU231"))
				return PrinterModel.CitizenPPU231;
			if (modelName.Contains("CitizenPPU700"))
				return PrinterModel.CitizenPPU700;
			if (modelName.Contains("CustomTG2480"))
				return PrinterModel.CustomTG2480;
			if (modelName.Contains("CustomVKP80"))
				return PrinterModel.CustomVKP80;
			if (modelName.Contains("KP312"))
				return PrinterModel.KP312;
			// "StarTSP700II" must be tested before "StarTSP700", because every name containing the
			// longer key also contains the shorter one and would otherwise map to StarTSP700.
			if (modelName.Contains("StarTSP700II"))
				return PrinterModel.StarTSP700II;
			if (modelName.Contains("StarTSP700"))
				return PrinterModel.StarTSP700;
			if (modelName.Contains("Swecoin2010"))
				return PrinterModel.Swecoin2010;
			if (modelName.Contains("PayVKP"))
				return PrinterModel.PayVKP;
			if (modelName.Contains("PayPPU"))
				return PrinterModel.PayPPU;
			if (modelName.Contains("PayCTS"))
				return PrinterModel.PayCTS;


			if (modelName.Contains("Yarus01K"))
				return PrinterModel.Yarus01K;
			if (modelName.Contains("Yarus02K"))
				return PrinterModel.Yarus02K;
			if (modelName.Contains("StrichMiniFRK"))
				return PrinterModel.StrichMiniFRK;
			if (modelName.Contains("StrichKioskFRK"))
				return PrinterModel.StrichKioskFRK;
			if (modelName.Contains("StrichComboFRK"))
				return PrinterModel.StrichComboFRK;
			if (modelName.Contains("StrichLightFRK"))
				return PrinterModel.StrichLightFRK;
			// Matching is a plain substring test, so "StrichFRK" matches only names containing
			// that exact run of letters. "StrichMiniFRK" and the other longer Strich keys do not
			// contain it and are resolved by their own checks above.
			if (modelName.Contains("StrichFRK"))
				return PrinterModel.StrichFRK;
			if (modelName.Contains("EpsonEUT422"))
				return PrinterModel.EpsonEUT422;
			if (modelName.Contains("MStarTK"))
				return PrinterModel.MStarTK;
			if (modelName.Contains("Wpk833"))
				return PrinterModel.Wpk833;
			if (modelName.Contains("IskraPrim"))
				return PrinterModel.IskraPrim;
			if (modelName.Contains("TerminalFA"))
				return PrinterModel.TerminalFA;

			return type;
		}

		/// <summary>
		/// Получить модель сторожевого устройства
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static WatchDogModel GetWatchDogModel(string modelName)
		{
			WatchDogModel type = WatchDogModel.None;
			if (modelName.Contains("VELRELIN1"))
				return WatchDogModel.VELRELIN1;

			return type;
		}

		/// <summary>
		/// Получить модель монетоприемника
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static CoinSolveModel GetCoinSolveModel(string modelName)
		{
			CoinSolveModel type = CoinSolveModel.None;
			// "EU2" is tested before "EU9", so a name containing both resolves to EU2.
			if (modelName.Contains("EU2"))
				return CoinSolveModel.EU2;
			if (modelName.Contains("EU9"))
				return CoinSolveModel.EU9;
			if (modelName.Contains("NRI13"))
				return CoinSolveModel.NRI13;
			if (modelName.Contains("Microcoin"))
				return CoinSolveModel.Microcoin;
			if (modelName.Contains("ICT/SCA1"))
				return CoinSolveModel.SCA1;

			return type;
		}

		/// <summary>
		/// Получить модель хоппера
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static HopperModel GetHopperModel(string modelName)
		{
			HopperModel type = HopperModel.None;
			if (modelName.Contains("MKII"))
				return HopperModel.MKII;

			return type;
		}

		/// <summary>
		/// Получить модель диспенсера купюр
		/// </summary>
		/// <param name="modelName"></param>
		/// <returns></returns>
		public static DispenserModel GetDispenserModel(string modelName)
		{
			DispenserModel type = DispenserModel.None;
			// A name containing both "LCDM1000" and "LCDM2000" resolves to LCDM1000 because that
			// key is tested first.
			if (modelName.Contains("LCDM1000"))
				return DispenserModel.LCDM1000;
			if (modelName.Contains("LCDM2000"))
				return DispenserModel.LCDM2000;

			return type;
		}
	}
}

/*
 * Bill validator contract: activation, a work cycle, reset and return, a stop flag, busy state, a
 * byte buffer, and callbacks for adding sums, test sums and an accept check taking the amount.
 */
using System;

namespace devices
{
	public delegate bool BillCanBeAccepted(uint summ);

	public delegate void SummForTest(uint summ);

	internal delegate void NoParam();

	public interface IWallet
	{
		EventHandler OnChangeStatusEvent { get; set; }

		bool Activate();
		void DesActivate();
		void WorkCycle();
		void Reset();
    void Return();

		WalletType WT { get; }
    AddToSumm CallBackAddFunc { get; set; }
    SummForTest CallBackTestFunc { get; set; }
		BillCanBeAccepted IfBillCanBeAccepted { get; set; }
		bool MustStop { get; set; }
		bool IsBusy { get; }

    byte[] Buffer {get; set;}
	}

	/// <summary>
	/// Values are decimal but equal CCNetState hex codes, for example Accepting 21 is 0x15 and
	/// CasssetteFull 65 is 0x41.
	/// </summary>
	public enum ValidatorState : byte
	{
		//Defaults
		Accepting = 21,
		Stacking = 23,
		Idling = 20,
		Error = 28,

		//Additionals
		UnitDisabled = 25,
		ValidatorJammed = 67,
		DeviceBusy = 27,
		CasssetteFull = 65,
		CassetteOutOfPosition = 66,
		GenericFailure = 71,
		/// <summary>
		/// BILL_STUCK is an alias with the value 67.
		/// </summary>
		BILL_STUCK = ValidatorJammed,
	}
}

using System.Collections.Generic;

namespace Common.Cashregisters
{
	/// <summary>
	/// Онлайн-касса (54-ФЗ): инициализация, состояние, смена и чек
	/// </summary>
	public interface ICashregister
	{
		CashregisterStateEnum Initialize();

		CashregisterStateEnum GetCashregisterStatus();

		CashregisterStateEnum Validate();

		CashregisterStateEnum OpenSessionManual();

		CashregisterStateEnum CloseSessionManual();

		CashregisterStateEnum PrintMoneyCounters();

		void Check(List<CalculationSubject> subjects, string text, byte agentMask = 0, byte taxMask = 0);
	}
}

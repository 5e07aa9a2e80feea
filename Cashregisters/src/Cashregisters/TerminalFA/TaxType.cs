using System;

namespace Cashregisters.TerminalFA
{
	/// <summary>
	/// Налоговые признаки: маска систем налогообложения из параметров регистрации
	/// и ставка НДС предмета расчета (тег 1199)
	/// </summary>
	[Flags]
	public enum TaxType : byte
	{
		/// <summary>Налоговая ставка по умолчанию не задана</summary>
		Unknown = 0,
		/// <summary>НДС не облагается</summary>
		NoNds = 6
	}
}

namespace Cashregisters.TerminalFA.Types
{
	/// <summary>
	/// Номера тегов фискальных данных (ФФД)
	/// </summary>
	public static class TLVType
	{
		public const ushort PosSubject = 1059;
		public const ushort FFDSubjectName = 1030;
		public const ushort PriceWithDiscounts = 1079;
		public const ushort Quantity = 1023;
		public const ushort Taxpayer = 1199;
		public const ushort SubjectType = 1212;
		public const ushort SubjectTaxPayment = 1055;
		public const ushort MoneyPlacePayment = 1031;
		public const ushort CreditPayment = 1081;
		public const ushort PrepayedAmount = 1215;
		public const ushort PostpaayedAmount = 1216;
		public const ushort ConditionAmount = 1217;
		public const ushort Cashier = 1021;
		public const ushort PayingAgentSignAttr = 1057;
		public const ushort PayingAgentOperation = 1044;
		public const ushort PayingAgentOperatorPhone = 1073;
		public const ushort PayingAgentSupplierPhone = 1171;
		public const ushort MoneyTransferOperation = 1074;
		public const ushort MoneyTransferOperatorName = 1026;
		public const ushort MoneyTransferOperatorINN = 1016;
		public const ushort MoneyTransferOperatorAddress = 1005;
		public const ushort MoneyTransferOperatorPhone = 1075;
	}
}

/*
 * Assembles the TLV blocks for a sale. These are a subject container holding name, price, a
 * quantity of one, tax and subject type; agent data taken mostly from fixed strings, with only the
 * supplier phone and mask passed in; a cashier block; and payment blocks where only the given sum
 * is nonzero. Each method returns a new TLV, and combining and sending the blocks is left to the
 * caller.
 */
using System;

using Cashregisters.TerminalFA.Types;


namespace Cashregisters.TerminalFA
{
	internal static class TLVBuilder
	{
		private const string TRANSFER_OP_OPERATION_NAME = "Перевод денежных средств";

		private const string TRANSFER_OP_OPERATOR_NAME = "ООО КБ \"ОБРАЗЕЦ\"";

		private const string TRANSFER_OP_OPERATOR_ADDRESS = "г. Примерск, ул. Условная, дом 1";

		/// <summary>
		/// The two trailing spaces pad the value to twelve characters, and they are sent as part of
		/// the string.
		/// </summary>
		private const string TRANSFER_OP_OPERATOR_INN = "0000000000  ";

		private const string TRANSFER_OP_PAYMENTS_OPERATOR_PHONE = "7(000)000-00-01";

		private const string TRANSFER_BANK_PROVIDER_PHONE = "7-800-0000-000";

		private const string TRANSFER_OP_BUYER_PHONE = "7(000)000-00-02";


		/// <summary>
		/// The container's declared length is 22 plus the name's character count plus the sizes of
		/// both value buffers. It therefore follows the name in characters, not encoded bytes, and
		/// changing the fields added below means revisiting the 22.
		/// </summary>
		public static TLV BuildSubject(string subjectName, double price, bool isAgentAward = false)
		{
			var priceBuf = ByteValue.ConvertToPrice(price);
			var quantityBuf = ByteValue.ConvertToCount(1);
			var subjectInfo = new TLV(TLVType.PosSubject, (UInt16)(22 + subjectName.Length + priceBuf.Size + quantityBuf.Size));
			subjectInfo.AddString(TLVType.FFDSubjectName, subjectName);
			subjectInfo.AddByteValue(TLVType.PriceWithDiscounts, priceBuf);
			subjectInfo.AddByteValue(TLVType.Quantity, quantityBuf);
			subjectInfo.AddByte(TLVType.Taxpayer, (byte) TaxType.NoNds);
			subjectInfo.AddByte(TLVType.SubjectType, (byte) SubjectPaymentType.Payment);
			return subjectInfo;
		}

		/// <summary>
		/// This builds the same container as BuildSubject, but adds the subject type before the tax
		/// byte. When isAgentAward is set, the tax byte is AgentAwardNdsRate cast to a byte, so
		/// values above 255 wrap; otherwise it is TaxType.NoNds.
		/// </summary>
		public static TLV BuildSubject_WithNds(string subjectName, double price, bool isAgentAward, int AgentAwardNdsRate)
		{
			var priceBuf = ByteValue.ConvertToPrice(price);
			var quantityBuf = ByteValue.ConvertToCount(1);
			var subjectInfo = new TLV(TLVType.PosSubject, (UInt16)(22 + subjectName.Length + priceBuf.Size + quantityBuf.Size));
			subjectInfo.AddString(TLVType.FFDSubjectName, subjectName);
			subjectInfo.AddByteValue(TLVType.PriceWithDiscounts, priceBuf);
			subjectInfo.AddByteValue(TLVType.Quantity, quantityBuf);
			subjectInfo.AddByte(TLVType.SubjectType, (byte)SubjectPaymentType.Payment);
			if (isAgentAward)
				subjectInfo.AddByte(TLVType.Taxpayer, (byte)AgentAwardNdsRate);
			else
				subjectInfo.AddByte(TLVType.Taxpayer, (byte)TaxType.NoNds);
			return subjectInfo;
		}

		/// <summary>
		/// Only agentMask and providerPhone vary between calls. The field tagged
		/// PayingAgentOperation receives the bank provider phone constant.
		/// </summary>
		public static TLV BuildAgentData(string providerPhone, byte agentMask)
		{
			var agentInfo = new TLV();
			agentInfo.AddByte(TLVType.PayingAgentSignAttr, agentMask);
			agentInfo.AddString(TLVType.PayingAgentOperation, TRANSFER_BANK_PROVIDER_PHONE);
			agentInfo.AddString(TLVType.MoneyTransferOperation, TRANSFER_OP_OPERATION_NAME);
			agentInfo.AddString(TLVType.PayingAgentOperatorPhone, TRANSFER_OP_PAYMENTS_OPERATOR_PHONE);
			agentInfo.AddString(TLVType.MoneyTransferOperatorName, TRANSFER_OP_OPERATOR_NAME);
			agentInfo.AddString(TLVType.MoneyTransferOperatorINN, TRANSFER_OP_OPERATOR_INN);
			agentInfo.AddString(TLVType.MoneyTransferOperatorAddress, TRANSFER_OP_OPERATOR_ADDRESS);
			agentInfo.AddString(TLVType.MoneyTransferOperatorPhone, TRANSFER_OP_BUYER_PHONE);
			agentInfo.AddString(TLVType.PayingAgentSupplierPhone, providerPhone);
			return agentInfo;
		}

		public static TLV BuildCashierData(string cashier_fio)
		{
			var cashierInfo = new TLV();
			cashierInfo.AddString(TLVType.Cashier, cashier_fio);
			return cashierInfo;
		}

		/// <summary>
		/// The whole sum goes under MoneyPlacePayment, and prepaid, postpaid, conditional and
		/// credit amounts are always written as zero, so all five amount fields are present.
		/// </summary>
		public static TLV BuildPaymentData(TaxType tax, double sum)
		{
			var paymentInfo = new TLV();
			paymentInfo.AddByte(TLVType.SubjectTaxPayment, (byte)tax);
			paymentInfo.AddByteValue(TLVType.MoneyPlacePayment, ByteValue.ConvertToPrice(sum));
			paymentInfo.AddByteValue(TLVType.PrepayedAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.PostpaayedAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.ConditionAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.CreditPayment, ByteValue.ConvertToPrice(0));
			return paymentInfo;
		}

		/// <summary>
		/// Works like BuildPaymentData, but inserts the cashier name right after the tax byte when
		/// one is given. A null or empty name leaves the field out instead of sending an empty
		/// string.
		/// </summary>
		public static TLV BuildPaymentData_WithCashier(TaxType tax, double sum, string cashier_fio = null)
		{
			var paymentInfo = new TLV();
			paymentInfo.AddByte(TLVType.SubjectTaxPayment, (byte)tax);
			if (!String.IsNullOrEmpty(cashier_fio))
			{
				paymentInfo.AddString(TLVType.Cashier, cashier_fio);
			}
			paymentInfo.AddByteValue(TLVType.MoneyPlacePayment, ByteValue.ConvertToPrice(sum));
			paymentInfo.AddByteValue(TLVType.PrepayedAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.PostpaayedAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.ConditionAmount, ByteValue.ConvertToPrice(0));
			paymentInfo.AddByteValue(TLVType.CreditPayment, ByteValue.ConvertToPrice(0));
			return paymentInfo;
		}
	}
}

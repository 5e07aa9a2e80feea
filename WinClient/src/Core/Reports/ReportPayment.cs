/*
 * Holds one row of a payment report as plain settable properties: row and transaction numbers,
 * status, receipt time and number, account, provider, the two amounts and free-text fields. It has
 * no logic of its own.
 */
using System;

namespace WinClient.Core.Reports
{
    public class ReportPayment
    {
        public int RowNumber { get; set; }
        public long TransactionNumber { get; set; }
        public string Status { get; set; }
        public DateTime ReceiptDateTime { get; set; }
        public long ReceiptNumber { get; set; }
        public string AccountNumber { get; set; }
        public string Provider { get; set; }
        public decimal AmountFrom { get; set; }
        public decimal AmountTo { get; set; }
        public string Additional { get; set; }
        public string Comment { get; set; }
        public string PaymentState { get; set; }
        public string Error { get; set; }
    }
}

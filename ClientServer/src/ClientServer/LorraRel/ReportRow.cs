/*
 * Serializable report line for one payment: paid and written-off sums, date, provider, account,
 * comment and error text. Status and Type are plain integer codes.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class ReportRow
    {
        public Decimal PaymentSumm { get; set; }

        public Decimal WriteOffSumm { get; set; }

        public DateTime Date { get; set; }

        public Int32 Status { get; set; }

        public String ProviderName { get; set; }

        public String Comment { get; set; }

        public String Error { get; set; }

        public Int32 Type { get; set; }

        public String AccountNumber { get; set; }
    }
}

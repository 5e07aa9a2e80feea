/*
 * Serializable data carriers. FiscalContext holds a receipt's sum, check and document numbers,
 * date, and its KKM_SN, INN, KPK and EKLZ values. FiscalContextResult pairs those requisites with
 * an integer error code and its description. ArchivalPayment records the account, sum and date of
 * a past payment.
 */
using System;

namespace ClientServer
{
    [Serializable]
    public class FiscalContext
    {
        public FiscalContext()
        {

        }

        public decimal SUM { get; set; }
        public long CHECK_NUMBER { get; set; }
        public long DOC_NUMBER { get; set; }
        public DateTime DOC_DATE { get; set; }
        public long KKM_SN { get; set; }
        public long INN { get; set; }
        public long KPK_NUMBER { get; set; }
        public long KPK_VALUE { get; set; }
        public long EKLZ_NUMBER { get; set; }
    }

    [Serializable]
    public class FiscalContextResult
    {
        public FiscalContext CheckRequisites { get; set; }
        public int Error { get; set; }
        public String ErrorDescription { get; set; }
    }

    [Serializable]
    public class ArchivalPayment
    {
        public String AccountNumber { get; set; }
        public decimal PaymentSumm { get; set; }
        public DateTime PaymentDate { get; set; }
    }
}

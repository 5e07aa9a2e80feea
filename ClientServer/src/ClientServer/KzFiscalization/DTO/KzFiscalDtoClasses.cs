/*
 * Serializable data holders for a fiscal bill, a commodity line with its taxes, and an operation
 * result id. None of them has logic.
 */
namespace ClientServer.KzFiscalization.DTO
{
    using System;

    [Serializable]
    public class KzFiscalBill
    {
        public string companyName { get; set; }
        public string bin { get; set; }
        public string iin { get; set; }
        public string billContent { get; set; }
        public string ofdQrCode { get; set; }
        public string ofdDocumentNumber { get; set; }
    }

    [Serializable]
    public class KzFiscalCommodity
    {
        public string code { get; set; }
        public string name { get; set; }
        public string sectionCode { get; set; }
        /// <summary>
        /// Quantity is an int and price is a long, so neither can hold a fractional part.
        /// </summary>
        public int quantity { get; set; }
        public long price { get; set; }
        public KzFiscalTax[] taxes { get; set; }
    }

    [Serializable]
    public class KzFiscalOperationResult
    {
        public string id { get; set; }
    }
}

/*
 * Serializable payment request: a provider id as text, a decimal sum and an account number.
 */
using System;
using System.Xml.Serialization;

namespace ClientServer.LorraRel
{
    [Serializable]
    public class KitPayment
    {
        public String ProviderId { get; set; }

        public Decimal Summ { get; set; }

        public String AccountNumber { get; set; }
    }
}

/*
 * Serializable tax line with a tax type and a taxation type. The percent is an Int64, so it has no
 * fractional part.
 */
using System;
using System.Xml.Serialization;
using ClientServer.KzFiscalization.DTO;
using ClientServer.KzFiscalization.Enum;

namespace ClientServer.KzFiscalization.DTO
{
    [Serializable]
    public class KzFiscalTax
    {
        public KzFiscalTaxType taxType { get; set; }

        public KzFiscalTaxationType taxationType { get; set; }

        public Int64 percent { get; set; }
    }
}

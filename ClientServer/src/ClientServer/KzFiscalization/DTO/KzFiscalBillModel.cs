/*
 * Serializable model that ties an operation request id to a bill and to the processing code and
 * description.
 */
using System;
using System.Xml.Serialization;
using ClientServer.KzFiscalization.DTO;
using System.ServiceModel;

namespace ClientServer.KzFiscalization.DTO
{
    [Serializable]
    public class KzFiscalBillModel
    {
        public String operationRequestId { get; set; }

        public KzFiscalBill bill { get; set; }

        public KzFiscalProcessingDetails processingDetails { get; set; }
    }
}

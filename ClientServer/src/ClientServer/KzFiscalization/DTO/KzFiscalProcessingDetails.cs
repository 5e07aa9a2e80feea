/*
 * Serializable pair of a processing result code and its text description, both held as strings.
 */
using System;
using System.Xml.Serialization;
using ClientServer.KzFiscalization.DTO;
using System.ServiceModel;

namespace ClientServer.KzFiscalization.DTO
{
    [Serializable]
    public class KzFiscalProcessingDetails
    {
        public String code { get; set; }

        public String description { get; set; }
    }
}

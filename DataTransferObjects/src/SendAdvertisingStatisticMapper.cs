/*
 * Uploads advertising statistics. The constructor creates a request and appends every item of the
 * given collection to it, and Process reads back a bool.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class SendAdvertisingStatisticMapper : ITypeDTOMapper
    {
        private Request_SendAdvertisingStatistic Req;
        public bool Result { get; set; }

        public SendAdvertisingStatisticMapper(IEnumerable<ClientServer.AdvertisingStatisticCS> collection)
        {
            Req = new Request_SendAdvertisingStatistic();
            // Relies on the request's AdvertisingStatisticList existing right after the request is
            // constructed.
            Req.AdvertisingStatisticList.AddRange(collection);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SendAdvertisingStatistic resp = dto as Response_SendAdvertisingStatistic;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // The reply's Answer feeds Result, even though the names differ.
            Result = resp.Answer;
        }
    }
}

/*
 * Builds a check request from a terminal id, a transaction id and a FiscalSubject2 list, and once
 * the matching response arrives, exposes its Answer through the Response property.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class StolotoCashregisterCheckMapper : ITypeDTOMapper
    {
        private Request_StolotoCashregisterCheck adReq;

        // Данные ответа
        public string Response { get; set; }

        public StolotoCashregisterCheckMapper(long terminal_id, long transactionId, List<FiscalSubject2> subjects)
        {
            adReq = new Request_StolotoCashregisterCheck(terminal_id, transactionId, subjects);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_StolotoCashregisterCheck response = dto as Response_StolotoCashregisterCheck;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            // The reply's field is named Answer, while this mapper publishes it as Response.
            this.Response = response.Answer;
        }
    }
}

/*
 * Sends a duplicate-result query built from the terminal, payment date, optional receipt number
 * and phone number, and keeps the int-to-string map from the reply.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class CheckDuplicateResultRequestMapper : ITypeDTOMapper
    {
        private Request_CheckDuplicateResult Req;
        public Dictionary<int, string> Answer { get; set; }

        /// <summary>
        /// receiptNumber may be null and is forwarded as is, with no substitute value.
        /// </summary>
        public CheckDuplicateResultRequestMapper(long terminal_id, DateTime paymentDate, long? receiptNumber, string phoneNumber)
        {
            Req = new Request_CheckDuplicateResult(terminal_id, paymentDate, receiptNumber, phoneNumber);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_CheckDuplicateResult resp = dto as Response_CheckDuplicateResult;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

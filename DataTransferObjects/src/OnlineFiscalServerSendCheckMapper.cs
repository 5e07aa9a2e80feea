/*
 * Bundles a terminal id, a transaction id and a list of check positions into one send-check
 * request, returns that same request from every getDTO call, and copies the string Response of the
 * matching reply into its own Response property.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Прислать чек.
    /// Интерфейс дергает этот метод, что бы прислать чек в облачную ОФД.
    /// </summary>
    public class OnlineFiscalServerSendCheckMapper : ITypeDTOMapper
    {
        private Request_OnlineFiscalServerSendCheck Req;

        public string Response { get; set; }

        public OnlineFiscalServerSendCheckMapper(long terminalId, long transactionId, List<FiscalCheckPosition> subjects)
        {
            // The list is neither copied nor checked here; the request constructor receives it
            // unchanged, even if it is null or empty.
            Req = new Request_OnlineFiscalServerSendCheck(terminalId, transactionId, subjects);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineFiscalServerSendCheck response = dto as Response_OnlineFiscalServerSendCheck;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Response = response.Response;
        }
    }
}

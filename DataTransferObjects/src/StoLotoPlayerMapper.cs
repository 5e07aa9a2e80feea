/*
 * Sends a numeric request type with request text as a player request and stores the string answer
 * of the matching response in Answer; Process throws ArgumentException for anything else.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class StoLotoPlayerMapper : ITypeDTOMapper
    {
        private Request_StoLotoPlayer adReq;

        public string Answer { get; set; }

        public StoLotoPlayerMapper(int requestType, string requestText)
        {
            adReq = new Request_StoLotoPlayer(requestType, requestText);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_StoLotoPlayer response = dto as Response_StoLotoPlayer;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}

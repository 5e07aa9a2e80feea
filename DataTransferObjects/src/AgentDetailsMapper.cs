/*
 * Wraps one agent-details request for a terminal. The constructor builds the request, getDTO hands
 * it out for sending, and Process takes the reply and exposes its string-to-string Answer.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class AgentDetailsMapper : ITypeDTOMapper
    {
        private Request_AgentDetails adReq;
        public Dictionary<string, string> Answer { get; set; }

        public AgentDetailsMapper(long terminal_id)
        {
            adReq = new Request_AgentDetails(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // A null dto and a reply of any other type both give null here, so both throw
            // ArgumentException and leave Answer unchanged.
            Response_AgentDetails resp = dto as Response_AgentDetails;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

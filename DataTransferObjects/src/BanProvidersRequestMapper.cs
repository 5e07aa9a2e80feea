/*
 * Requests the list of banned providers for one terminal and exposes it as a string array once
 * Process gets the matching reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class BanProvidersRequestMapper : ITypeDTOMapper
    {
        private Request_BanProviders Req;
        public string[] Answer { get; set; }

        public BanProvidersRequestMapper(long terminalid)
        {
            Req = new Request_BanProviders(terminalid);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            // Only a Response_BanProviders is accepted; anything else, including null, throws
            // before Answer is touched.
            Response_BanProviders resp = dto as Response_BanProviders;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

/*
 * Requests the list of services with provider troubles for a terminal and exposes it as a string
 * array once Process accepts a Response_ProviderTroublesList.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ProviderTroublesListMapper : ITypeDTOMapper
    {
        private Request_ProviderTroublesList adReq;
        public string[] Services { get; set; }

        public ProviderTroublesListMapper(long terminal_id)
        {
            adReq = new Request_ProviderTroublesList(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // Null or any other reply type throws ArgumentException, and Services stays as it was.
            Response_ProviderTroublesList resp = dto as Response_ProviderTroublesList;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Services = resp.Services;
        }
    }
}

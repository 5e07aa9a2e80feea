/*
 * Runs an online check for a service id and account and keeps the boolean result and extra text
 * from the reply. No terminal id is sent.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class OnlineCheckRequestMapper : ITypeDTOMapper
    {
        private Request_OnlineCheck Req;
        public bool ResultOfCheck { get; set; }
        public string AddInfo { get; set; }

        /// <summary>
        /// Both arguments are strings, and service_id is not checked as numeric here.
        /// </summary>
        public OnlineCheckRequestMapper(string service_id, string account)
        {
            Req = new Request_OnlineCheck(service_id, account);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineCheck resp = dto as Response_OnlineCheck;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.ResultOfCheck = resp.ResultOfCheck;
            this.AddInfo = resp.AddInfo;
        }
    }
}

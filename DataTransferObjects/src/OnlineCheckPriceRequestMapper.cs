/*
 * Runs an online check for a service id and account and returns three values from one reply: the
 * check result, extra text and a decimal price. Unlike OnlineCheckRequestMapper, it also reads
 * Price.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class OnlineCheckPriceRequestMapper : ITypeDTOMapper
    {
        private Request_OnlineCheckPrice Req;
        public bool ResultOfCheck { get; set; }
        public string AddInfo { get; set; }
        public decimal Price { get; set; }

        public OnlineCheckPriceRequestMapper(string service_id, string account)
        {
            Req = new Request_OnlineCheckPrice(service_id, account);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineCheckPrice resp = dto as Response_OnlineCheckPrice;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // Price is 0 and AddInfo is null until Process runs.
            this.ResultOfCheck = resp.ResultOfCheck;
            this.AddInfo = resp.AddInfo;
            this.Price = resp.Price;
        }
    }
}

/*
 * Runs a tour check. The request names the service and account, optionally with a terminal id, and
 * the reply gives a state code, an arrear sum, a string-to-string info map and extra text.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class OnlineCheckTourRequestMapper : ITypeDTOMapper
    {
        private Request_OnlineCheckTour Req;
        public int State { get; set; }
        public decimal ArrearSum { get; set; }
        public Dictionary<string, string> TourInfo { get; set; }
        public string AddInfo { get; set; }

        /// <summary>
        /// Builds the request without a terminal id. Which request constructor runs depends only on
        /// whether a third argument is supplied.
        /// </summary>
        public OnlineCheckTourRequestMapper(string service_id, string account)
        {
            Req = new Request_OnlineCheckTour(service_id, account);
        }

        public OnlineCheckTourRequestMapper(string service_id, string account, long terminal)
        {
            Req = new Request_OnlineCheckTour(service_id, account, terminal);
        }
        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineCheckTour resp = dto as Response_OnlineCheckTour;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // The four values are copied from one reply, and TourInfo stays null if the reply has
            // none.
            this.State = resp.State;
            this.ArrearSum = resp.ArrearSum;
            this.TourInfo = resp.TourInfo;
            this.AddInfo = resp.AddInfo;
        }
    }
}

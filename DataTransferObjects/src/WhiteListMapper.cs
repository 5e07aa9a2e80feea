/*
 * Fetches a white list of account numbers for a terminal and stores the reply's string array in
 * AccountNumbers.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class WhiteListMapper : ITypeDTOMapper
    {
        private Request_WhiteList adReq;
        public string[] AccountNumbers { get; set; }

        public WhiteListMapper(long terminal_id)
        {
            adReq = new Request_WhiteList(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // Null or a wrong reply type throws ArgumentException before AccountNumbers is
            // assigned.
            Response_WhiteList resp = dto as Response_WhiteList;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            AccountNumbers = resp.AccountNumbers;
        }
    }
}

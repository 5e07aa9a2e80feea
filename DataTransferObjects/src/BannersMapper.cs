/*
 * Requests banners for a terminal and theme. Process takes both the int-keyed string map and the
 * GUID from one reply, so the two properties are set together.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class BannersMapper : ITypeDTOMapper
    {
        private Request_Banners adReq;
        public Dictionary<int, string> Bans { get; set; }
        public string GUID { get; set; }

        public BannersMapper(long terminal_id, int theme)
        {
            adReq = new Request_Banners(terminal_id, theme);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_Banners resp = dto as Response_Banners;
            // The throw comes before either assignment, so a wrong argument leaves both Bans and
            // GUID untouched.
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Bans = resp.Bans;
            GUID = resp.GUID;
        }
    }
}

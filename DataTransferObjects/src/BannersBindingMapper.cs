/*
 * Fetches banner bindings for a terminal and theme. The request is built once in the constructor,
 * getDTO returns that same object on every call, and Process copies the reply's long-to-long map
 * into Bindings.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class BannersBindingMapper : ITypeDTOMapper
    {
        private Request_BannersBinding adReq;
        public Dictionary<long, long> Bindings { get; set; }

        public BannersBindingMapper(long terminal_id, int theme)
        {
            adReq = new Request_BannersBinding(terminal_id, theme);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // A wrong reply type or null throws ArgumentException, and Bindings keeps its previous
            // value.
            Response_BannersBinding resp = dto as Response_BannersBinding;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Bindings = resp.Bindings;
        }
    }
}

/*
 * Requests the commission data for a terminal and stores it as the raw XML string from the reply;
 * nothing here parses it.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ComissionRequestMapper : ITypeDTOMapper
    {
        private Request_Comissions cReq;
        /// <summary>
        /// Null until Process runs. It is virtual, so a subclass may override it.
        /// </summary>
        public virtual string XMLComissions { get; set; }

        public ComissionRequestMapper(long terminal_id)
        {
            cReq = new Request_Comissions(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return cReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_Comissions resp = dto as Response_Comissions;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.XMLComissions = resp.XMLComissions;
        }
    }
}

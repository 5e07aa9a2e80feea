/*
 * Fetches one part of the commission blocks as an XML string. The request names the terminal, a
 * part number and a buffer size, and Process stores the XML text of that reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ComissionBlockRequestMapper : ITypeDTOMapper
    {
        private Request_ComissionBlocks cReq;
        public virtual string XMLComissionBlocks { get; set; }

        public ComissionBlockRequestMapper(long terminal_id, int part_number, int buffer_size)
        {
            cReq = new Request_ComissionBlocks(terminal_id, part_number, buffer_size);
        }

        public virtual BaseDTO getDTO()
        {
            return cReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_ComissionBlocks resp = dto as Response_ComissionBlocks;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // Only the string for this part is kept. The request is fixed at construction, so
            // fetching several parts needs one mapper per part_number.
            this.XMLComissionBlocks = resp.XMLComissionBlocks;
        }
    }
}

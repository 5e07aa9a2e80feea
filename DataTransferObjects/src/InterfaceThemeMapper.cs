/*
 * Asks which interface theme a terminal should use and keeps the nullable int from the reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class InterfaceThemeMapper : ITypeDTOMapper
    {
        private Request_InterfaceTheme adReq;
        /// <summary>
        /// Null both before Process and when the reply carries no theme, so callers need to check
        /// HasValue either way.
        /// </summary>
        public int? Answer { get; set; }

        public InterfaceThemeMapper(long terminal_id)
        {
            adReq = new Request_InterfaceTheme(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_InterfaceTheme resp = dto as Response_InterfaceTheme;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

/*
 * Packs a terminal id into a ping request and, on the matching response, records its boolean
 * result in Answer.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Класс отвечает за проверку сервера из интерфейса пользователя.
    /// </summary>
    public class NoWorkPingMapper : ITypeDTOMapper
    {
        private Request_GetNoWorkPing adReq;

        /// <summary>
        /// Remains false, the bool default, until Process accepts a matching response.
        /// </summary>
        public bool Answer { get; set; }

        public NoWorkPingMapper(long terminalId)
        {
            adReq = new Request_GetNoWorkPing(terminalId);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetNoWorkPing response = dto as Response_GetNoWorkPing;
            // A mismatched or null response throws here and leaves Answer unchanged.
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}

using System;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Посылает запрос из интерфейса пользователя терминала на запускаемый модуль StoLoto игрока
    /// </summary>
    public class StoLotoMapper : ITypeDTOMapper
    {
        private Request_StoLoto adReq;

        public string Answer { get; set; }

        /// <summary>
        /// Посылает запрос из интерфейса пользователя терминала на запускаемый модуль StoLoto игрока
        /// </summary>
        /// <param name="messageID">число: идентификатор запроса</param>
        /// <param name="request">строковое значение: данные запроса</param>
        public StoLotoMapper(int messageID, string request, long terminalID)
        {
            adReq = new Request_StoLoto(messageID, request, terminalID);
        }

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            // Only Response_StoLoto is accepted; null or any other type throws ArgumentException
            // and Answer keeps its previous value.
            Response_StoLoto response = dto as Response_StoLoto;
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.Answer = response.Answer;
        }
    }
}

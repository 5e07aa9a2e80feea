/*
 * Two parameterless mappers that ask for the server's date and time. They differ only in their
 * request and response types, and each reply is reduced to a single DateTime in Answer.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ServerDateTimeMapper : ITypeDTOMapper
    {
        private Request_ServerDateTime sdtReq;
        /// <summary>
        /// Holds DateTime.MinValue, the default, until Process runs.
        /// </summary>
        public DateTime Answer { get; set; }

        public ServerDateTimeMapper()
        {
            sdtReq = new Request_ServerDateTime();
        }

        public virtual BaseDTO getDTO()
        {
            return sdtReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_ServerDateTime resp = dto as Response_ServerDateTime;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }

    /// <summary>
    /// класс для запросов времени сервера
    /// </summary>
    public class ServerDateTime2Mapper : ITypeDTOMapper
    {
        private Request_ServerDateTime2 sdtReq;
        public DateTime Answer { get; set; }

        public ServerDateTime2Mapper()
        {
            sdtReq = new Request_ServerDateTime2();
        }

        public virtual BaseDTO getDTO()
        {
            return sdtReq;
        }

        public void Process(BaseDTO dto)
        {
            // Checks for Response_ServerDateTime2, not the response type of the first mapper.
            Response_ServerDateTime2 resp = dto as Response_ServerDateTime2;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

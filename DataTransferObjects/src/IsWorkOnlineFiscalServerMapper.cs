/*
 * Builds a request for one terminal id and, when Process receives the matching response, copies
 * its IsWorkFiscalServer flag into the property of the same name.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    /// <summary>
    /// Включена ли в настройках интерфейса работа с облачной фискализацией.
    /// </summary>
    public class IsWorkOnlineFiscalServerMapper : ITypeDTOMapper
    {
        private Request_OnlineFiscalServerIsWork Req;

        /// <summary>
        /// Stays false, the bool default, until Process accepts a matching response.
        /// </summary>
        public bool IsWorkFiscalServer { get; set; }

        public IsWorkOnlineFiscalServerMapper(long TerminalId)
        {
            Req = new Request_OnlineFiscalServerIsWork(TerminalId);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_OnlineFiscalServerIsWork response = dto as Response_OnlineFiscalServerIsWork;
            // A null argument and a DTO of another type both end here with ArgumentException.
            if (response == null)
                throw new ArgumentException("Неверный аргумент");
            this.IsWorkFiscalServer = response.IsWorkFiscalServer;
        }
    }
}

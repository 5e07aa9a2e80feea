/*
 * Two terminal-keyed queries: one returns a ParamMessage string, the other whether the fiscal
 * server is working. Both build their request once, hand it out through getDTO and copy a single
 * value in Process.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class TerminalActionsMapper : ITypeDTOMapper
    {
        private Request_TerminalActions Req;
        /// <summary>
        /// Null until Process runs with a Response_TerminalActions.
        /// </summary>
        public string ParamMessage { get; set; }

        public TerminalActionsMapper(long terminalId)
        {
            Req = new Request_TerminalActions(terminalId);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_TerminalActions resp = dto as Response_TerminalActions;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            ParamMessage = resp.ParamMessage;
        }
    }

    /// <summary>
    /// Запрос состояния работы фискального сервера.
    /// </summary>
    public class IsWorkFiscalServerMapper : ITypeDTOMapper
    {
        private Request_FiscalServerIsWork Req;
        /// <summary>
        /// False until Process runs, which reads the same as a reply saying the server is not
        /// working.
        /// </summary>
        public bool IsWorkFiscalServer { get; set; }

        public IsWorkFiscalServerMapper(long TerminalId)
        {
            Req = new Request_FiscalServerIsWork(TerminalId);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_FiscalServerIsWork resp = dto as Response_FiscalServerIsWork;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            IsWorkFiscalServer = resp.IsWorkFiscalServer;
        }
    }
}

/*
 * Sends a terminal's device and software details to the server and keeps the Success flag from the
 * reply.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class TerminalDeviceRequestMapper : ITypeDTOMapper
    {
        private Request_TerminalDevices tdReq;
        public virtual bool Success { get; set; }

        /// <summary>
        /// The eight values after terminal_id go to the request in the same positions, so swapping
        /// two string arguments at a call site still compiles.
        /// </summary>
        public TerminalDeviceRequestMapper(long terminal_id, string sft, string prt, string val, string mod, string ops, string hardware, string vs, long sm)
        {
            tdReq = new Request_TerminalDevices(terminal_id, sft, prt, val, mod, ops, hardware, vs, sm);
        }

        public virtual BaseDTO getDTO()
        {
            return tdReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_TerminalDevices resp = dto as Response_TerminalDevices;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.Success = resp.Success;
        }
    }
}

/*
 * Reports a terminal's SIM number to the server and keeps the Success flag from the reply.
 * sim_number is a nullable long, so the request can be built without a number.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class SimNumberRequestMapper : ITypeDTOMapper
    {
        private Request_SimNumber tdReq;
        public virtual bool Success { get; set; }

        public SimNumberRequestMapper(long terminal_id, long? sim_number)
        {
            tdReq = new Request_SimNumber(terminal_id, sim_number);
        }

        public virtual BaseDTO getDTO()
        {
            return tdReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_SimNumber resp = dto as Response_SimNumber;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            // Success is false until Process runs.
            this.Success = resp.Success;
        }
    }
}

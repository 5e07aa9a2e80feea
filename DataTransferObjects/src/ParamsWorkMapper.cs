/*
 * Sends a params-work request for one terminal ID; Process copies the response's Message string.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class ParamsWorkMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_ParamsWork Req;
                
        #endregion Переменные

        public string Message { get; set; }
        

        public ParamsWorkMapper(long terminalId)
        { Req = new Request_ParamsWork(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_ParamsWork resp = dto as Response_ParamsWork;
            // A null or foreign DTO makes the as cast yield null, and ArgumentException is thrown
            // before Message changes.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Message = resp.Message;
       }

        #endregion

    }
    
}

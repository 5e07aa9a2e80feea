/*
 * Sends an argument-free ping request and keeps the response's boolean Result after Process.
 */
using System;

namespace DataTransferObjects
{
    public class TraderPingMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_TraderPing tpReq;

        #endregion Переменные

        public bool Result { get; set; }
        

        public TraderPingMapper()
        { tpReq = new Request_TraderPing();
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return tpReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_TraderPing resp = dto as Response_TraderPing;
            // Result reads false until a matching response arrives; null or a foreign DTO throws
            // ArgumentException.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }

}

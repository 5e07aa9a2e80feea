/*
 * Builds a create-demo-trader request for one terminal ID; Process copies the response's long
 * Result into this mapper.
 */
using System;

namespace DataTransferObjects
{
    public class CreateDemoTraderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_CreateDemoTrader tpReq;

        #endregion Переменные

        public long Result { get; set; }
        

        public CreateDemoTraderMapper(long terminal_id)
        { tpReq = new Request_CreateDemoTrader(terminal_id);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return tpReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_CreateDemoTrader resp = dto as Response_CreateDemoTrader;
            // Result stays 0 until a matching response arrives; a null or wrong DTO throws before
            // it is touched.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }
}

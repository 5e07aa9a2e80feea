/*
 * Builds a request from phone and password and, in Process, copies three values from the response:
 * a success flag, an error description and a balance.
 */
using System;


namespace DataTransferObjects
{
    public class GetSpeedTraderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetSpeedTrader Req;

        #endregion Переменные

        public bool Result { get; set; }
        public string ErrorDescription { get; set; }
        public decimal Balance { get; set; }
        

        public GetSpeedTraderMapper(string phone, string password)
        { Req = new Request_GetSpeedTrader(phone, password); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetSpeedTrader resp = dto as Response_GetSpeedTrader;
            // The check comes first, so a rejected DTO leaves all three properties as they were;
            // none is set partially.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
            ErrorDescription = resp.ErrorDescription;
            Balance = resp.Balance;
        }

        #endregion
    }
}

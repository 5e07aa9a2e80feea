/*
 * Pairs one authorize-trader request, built from phone and password, with its response: getDTO
 * returns that stored request and Process copies the numeric Result back.
 */
using System;


namespace DataTransferObjects
{
    public class AuthorizeTraderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_AuthorizeTrader adReq;

        #endregion Переменные

        public long Result { get; set; }

        public AuthorizeTraderMapper(string phone, string password)
        { adReq = new Request_AuthorizeTrader(phone, password);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_AuthorizeTrader resp = dto as Response_AuthorizeTrader;
            // A null argument or any other DTO type fails the as cast, so ArgumentException is
            // thrown and Result stays unchanged.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }
}

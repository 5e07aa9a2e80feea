/*
 * Builds a next currency-rate balance request for one trader ID; getDTO returns that stored
 * request and Process keeps the response's CurrencyRateBalanceResponse as Answer.
 */
using System;
using ClientServer.RenneBex;

namespace DataTransferObjects
{
    public class GetNextCurrencyRateBalanceMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetNextCurrencyRateBalance Req;

        #endregion Переменные
        
        public CurrencyRateBalanceResponse Answer { get; set; }


        public GetNextCurrencyRateBalanceMapper(long traderId)
        { Req = new Request_GetNextCurrencyRateBalance(traderId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetNextCurrencyRateBalance resp = dto as Response_GetNextCurrencyRateBalance;
            // Anything but this response type, null included, throws before Answer changes, so it
            // stays null if nothing was processed.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }
}

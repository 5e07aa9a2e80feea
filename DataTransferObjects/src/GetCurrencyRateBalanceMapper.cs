/*
 * Builds a currency-rate balance request for one trader ID; getDTO returns it and Process stores
 * the response's CurrencyRateBalanceResponse object in Answer.
 */
using System;
using ClientServer.RenneBex;


namespace DataTransferObjects
{
    public class GetCurrencyRateBalanceMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetCurrencyRateBalance Req;

        #endregion Переменные

        public CurrencyRateBalanceResponse Answer { get; set; }


        public GetCurrencyRateBalanceMapper(long traderId)
        { Req = new Request_GetCurrencyRateBalance(traderId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetCurrencyRateBalance resp = dto as Response_GetCurrencyRateBalance;
            // The type check guards the assignment: only a Response_GetCurrencyRateBalance reaches
            // it, any other input throws ArgumentException.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }
}

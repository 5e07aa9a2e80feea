/*
 * Sends an argument-free max-trader-profit request; Process keeps the matching response's string
 * array as Answer.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class GetMaxTraderProfitMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetMaxTraderProfit Req;

        #endregion Переменные

        public string[] Answer { get; set; }

        public GetMaxTraderProfitMapper()
        { Req = new Request_GetMaxTraderProfit(); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetMaxTraderProfit resp = dto as Response_GetMaxTraderProfit;
            // Null or a different DTO type throws ArgumentException.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // This shares the response's array instance rather than copying it.
            Answer = resp.Answer;
        }

        #endregion
    }
}

/*
 * Sends an argument-free last-trader-profit request and, in Process, takes the response's string
 * array as Answer.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class GetLastTraderProfitMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetLastTraderProfit Req;

        #endregion Переменные

        public string[] Answer { get; set; }


        public GetLastTraderProfitMapper()
        { Req = new Request_GetLastTraderProfit(); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetLastTraderProfit resp = dto as Response_GetLastTraderProfit;
            // A null dto or any other response type fails the as cast and raises ArgumentException
            // before Answer is set.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }
}

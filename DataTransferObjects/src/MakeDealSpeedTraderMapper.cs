/*
 * Packs nine deal parameters into a make-deal request and, through Process, reads back a single
 * long Result from the matching response.
 */
using System;


namespace DataTransferObjects
{
    public class MakeDealSpeedTraderMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_MakeDealSpeedTrader adReq;

        #endregion Переменные

        public long Result { get; set; }

        /// <summary>
        /// The nine arguments reach the request constructor in the same order and unchanged;
        /// nothing is checked or converted here, so both DateTime values pass as given, without any
        /// adjustment of their Kind or time zone.
        /// </summary>
        public MakeDealSpeedTraderMapper(long traderId,
                                         int currency,
                                         decimal amount,
                                         int factor,
                                         DateTime clientTime,
                                         DateTime realClientTime,
                                         decimal fundRate,
                                         byte   fundType,
                                         byte hallType)
        {
            adReq = new Request_MakeDealSpeedTrader(traderId,
                                         currency,
                                         amount,
                                         factor,
                                         clientTime,
                                         realClientTime,
                                         fundRate,
                                         fundType,
                                         hallType);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_MakeDealSpeedTrader resp = dto as Response_MakeDealSpeedTrader;
            // A null or foreign DTO throws ArgumentException; Result stays 0 until a matching
            // response is processed.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }
}

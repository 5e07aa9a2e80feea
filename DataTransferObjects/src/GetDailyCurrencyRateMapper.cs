/*
 * Builds a daily currency-rate request that takes no arguments; Process keeps the response's array
 * of DailyCurrencyRate rows in Rows.
 */
using System;
using ClientServer.RenneBex;


namespace DataTransferObjects
{
    public class GetDailyCurrencyRateMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetDailyCurrencyRate Req;

        #endregion Переменные

        public DailyCurrencyRate[] Rows { get; set; }


        public GetDailyCurrencyRateMapper()
        { Req = new Request_GetDailyCurrencyRate(); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetDailyCurrencyRate resp = dto as Response_GetDailyCurrencyRate;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // Rows refers to the response's array itself, so the two objects share it; it stays
            // null until this line runs.
            Rows = resp.Rows;
        }

        #endregion
    }
}

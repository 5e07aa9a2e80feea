/*
 * Requests promotion data for one terminal number and stores the response's string array in
 * Promotion.
 */
using System;


namespace DataTransferObjects
{
    public class PromotionDataMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_PromotionData Req;

        #endregion Переменные

        public string[] Promotion { get; set; }

        public PromotionDataMapper(long terminalNumber)
        { Req = new Request_PromotionData(terminalNumber);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_PromotionData resp = dto as Response_PromotionData;
            // A null or foreign DTO throws; Promotion is null until a matching response is
            // processed, and afterwards shares the response's array.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Promotion = resp.Promotion;
        }

        #endregion
    }
}

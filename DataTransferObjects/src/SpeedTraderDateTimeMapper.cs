/*
 * Sends an argument-free date-time request and, in Process, stores the DateTime carried by the
 * response in Answer.
 */
using System;


namespace DataTransferObjects
{
    public class SpeedTraderDateTimeMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SpeedTraderDateTime sdtReq;

        #endregion Переменные

        public DateTime Answer { get; set; }

        public SpeedTraderDateTimeMapper()
        { sdtReq = new Request_SpeedTraderDateTime();
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return sdtReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_SpeedTraderDateTime resp = dto as Response_SpeedTraderDateTime;
            // Until a matching response is processed Answer holds default(DateTime), the minimum
            // value; null or a foreign DTO throws.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }

}

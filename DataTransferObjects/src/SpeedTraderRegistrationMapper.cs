/*
 * Builds a registration request from a phone number alone and, via Process, reads a long Result
 * from the matching response.
 */
using System;


namespace DataTransferObjects
{
    public class SpeedTraderRegistrationMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SpeedTraderRegistration Req;

        #endregion Переменные

        public long Result { get; set; }

        public SpeedTraderRegistrationMapper(string phone)
        { Req = new Request_SpeedTraderRegistration(phone); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SpeedTraderRegistration resp = dto as Response_SpeedTraderRegistration;
            // A null or foreign DTO throws before Result changes, so it stays 0 if nothing was
            // processed.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }
}

/*
 * Builds a password-reminder request from a phone number; Process copies the response's long
 * Result into this mapper.
 */
using System;

namespace DataTransferObjects
{
    public class SpeedTraderRemindPasswordMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SpeedTraderRemindPassword Req;

        #endregion Переменные

        public long Result { get; set; }
        

        public SpeedTraderRemindPasswordMapper(string phone)
        { Req = new Request_SpeedTraderRemindPassword(phone); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SpeedTraderRemindPassword resp = dto as Response_SpeedTraderRemindPassword;
            // The as cast turns both null and a wrong DTO type into null, which raises
            // ArgumentException; Result keeps its earlier value.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
        }

        #endregion
    }
}

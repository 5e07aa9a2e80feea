/*
 * Builds an SMS-deny request from a terminal ID and a phone number; Process copies the response's
 * IsOk flag.
 */
using System;

namespace DataTransferObjects
{
    public class UserSmsDenyBaseMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_UserSmsDeny usdReq;

        #endregion Переменные

        public bool IsOk { get; set; }

        public UserSmsDenyBaseMapper(long terminal_id, string PhoneNumber)
        { usdReq = new Request_UserSmsDeny(terminal_id, PhoneNumber); }


        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return usdReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_UserSmsDeny resp = dto as Response_UserSmsDeny;
            // IsOk stays false until a matching response is processed, and a null or foreign DTO
            // throws before it changes.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            IsOk = resp.IsOk;
        }

        #endregion
    }
}

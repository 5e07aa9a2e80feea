/*
 * Builds a PIN-code request for one phone number and, once Process receives the matching response,
 * exposes its Success flag.
 */
using System;


namespace DataTransferObjects
{
    public class BannerGetPinCodeMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_BannerGetPinCode Req;

        #endregion Переменные
        
        public bool Success { get; set; }

        public BannerGetPinCodeMapper(string phoneNumber)
        { Req = new Request_BannerGetPinCode(phoneNumber); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_BannerGetPinCode resp = dto as Response_BannerGetPinCode;
            // Any DTO that is not that response type, including null, ends in ArgumentException
            // and leaves Success as it was.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Success = resp.Success;
        }

        #endregion
    }
}

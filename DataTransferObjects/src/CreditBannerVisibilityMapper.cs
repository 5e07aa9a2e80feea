/*
 * Requests the credit banner visibility flag for one terminal ID and, through Process, copies it
 * from the matching response into the same-named property.
 */
using System;


namespace DataTransferObjects
{
    public class CreditBannerVisibilityMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_CreditBannerVisibility Req;

        #endregion Переменные

        public bool CreditBannerVisibility { get; set; }

        public CreditBannerVisibilityMapper(long terminalId)
        { Req = new Request_CreditBannerVisibility(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_CreditBannerVisibility resp = dto as Response_CreditBannerVisibility;
            // A wrong DTO type or null throws here, so the flag keeps its previous value, false by
            // default.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            this.CreditBannerVisibility = resp.CreditBannerVisibility;
        }

        #endregion
    }
}

/*
 * Requests the ST banner visibility for one terminal ID; Process copies the boolean Answer from
 * the matching response.
 */
using System;

namespace DataTransferObjects
{
    public class GetSTBannerVisibilityMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetSTBannerVisibility adReq;

        #endregion Переменные

        public bool Answer { get; set; }
        

        public GetSTBannerVisibilityMapper(long terminal_id)
        { adReq = new Request_GetSTBannerVisibility(terminal_id);
        }
       
        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return adReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetSTBannerVisibility resp = dto as Response_GetSTBannerVisibility;
            // A wrong or null DTO fails the cast and throws, so Answer stays at its previous
            // value, false if never set.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Answer = resp.Answer;
        }

        #endregion
    }

}

/*
 * Requests the current third-button value, an int, for one terminal ID and stores it in
 * CurrentThirdButton once Process gets the matching response.
 */
using System;

namespace DataTransferObjects
{
    public class GetThirdButtonMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetThirdButton Req;

        #endregion Переменные

        public int CurrentThirdButton { get; set; }

        public GetThirdButtonMapper(long TerminalID)
        { Req = new Request_GetThirdButton(TerminalID); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetThirdButton resp = dto as Response_GetThirdButton;
            // Before that, the property holds 0; a null or foreign DTO throws.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            CurrentThirdButton = resp.CurrentThirdButton;
        }

        #endregion
    }
}

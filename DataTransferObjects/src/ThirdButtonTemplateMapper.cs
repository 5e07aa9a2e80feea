/*
 * Requests a third-button template for one terminal ID; Process copies its name and provider
 * string array from the matching response.
 */
using System;


namespace DataTransferObjects
{
    public class ThirdButtonTemplateMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_ThirdButtonTemplate Req;

        #endregion Переменные

        public string Name { get; set; }
        public string[] Providers { get; set; }

        public ThirdButtonTemplateMapper(long terminalId)
        { Req = new Request_ThirdButtonTemplate(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_ThirdButtonTemplate resp = dto as Response_ThirdButtonTemplate;
            // Both assignments wait on this check, so a null or foreign DTO leaves Name and
            // Providers untouched; Providers then shares the response's array.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Name = resp.Name;
            Providers = resp.Providers;
        }

        #endregion
    }
}

/*
 * Requests fiscalization parameters for one terminal ID and keeps the response's XmlParams string
 * as XmlResult.
 */
using System;


namespace DataTransferObjects
{
    public class GetFiscalizationParamsMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_FiscalizationParams Req;

        #endregion Переменные

        public string XmlResult { get; set; }

        public GetFiscalizationParamsMapper(long TerminalId)
        { Req = new Request_FiscalizationParams(TerminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_FiscalizationParams resp = dto as Response_FiscalizationParams;
            // Null or any other DTO type throws ArgumentException before XmlResult changes.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // The property names differ: the response field is XmlParams, while callers of this
            // mapper read XmlResult.
            XmlResult = resp.XmlParams;
        }

        #endregion
    }
}

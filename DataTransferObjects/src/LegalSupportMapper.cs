/*
 * Sends a legal-support request for one terminal ID; Process copies the response's message and its
 * connection flag.
 */
using System;


namespace DataTransferObjects
{
    public class LegalSupportMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_LegalSupport Req;

        #endregion Переменные

        public string Message { get; set; }
        public bool IsConnect { get; set; }


        public LegalSupportMapper(long terminalId)
        { Req = new Request_LegalSupport(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_LegalSupport resp = dto as Response_LegalSupport;
            // Null or a foreign DTO throws before either property changes.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Message = resp.Message;
            // The names differ: the response's IsConnectToLegalSupport lands in IsConnect.
            IsConnect = resp.IsConnectToLegalSupport;

        }

        #endregion
    }
}

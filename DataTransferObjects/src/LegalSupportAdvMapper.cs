/*
 * Sends a legal-support-adv request for one terminal ID; Process copies a message string and an
 * integer Answer from the response.
 */
using System;


namespace DataTransferObjects
{
    public class LegalSupportAdvMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_LegalSupportAdv Req;

        #endregion Переменные

        public string Message { get; set; }
        public int Answer { get; set; }


        public LegalSupportAdvMapper(long terminalId)
        { Req = new Request_LegalSupportAdv(terminalId); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_LegalSupportAdv resp = dto as Response_LegalSupportAdv;
            // The type check precedes both assignments, so a rejected DTO changes neither Message
            // nor Answer.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Message = resp.Message;
            Answer = resp.Answer;
        }

        #endregion
    }
}

/*
 * Builds a registration request from a phone number and a terminal ID; Process copies the
 * operation result flag and error message from the matching response.
 */
using System;


namespace DataTransferObjects
{
    public class ValnoRenRegisterMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_ValnoRenRegister Req;

        #endregion Переменные

        public bool OperationResult { get; set; }
        public string ErrorMessage { get; set; }

        public ValnoRenRegisterMapper(string phoneNumber, long terminal_id)
        { Req = new Request_ValnoRenRegister(phoneNumber, terminal_id); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_ValnoRenRegister resp = dto as Response_ValnoRenRegister;
            // Both properties are set only after this check, so a rejected DTO changes neither;
            // OperationResult is false and ErrorMessage null until then.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            OperationResult = resp.OperationResult;
            ErrorMessage = resp.ErrorMessage;
        }

        #endregion
    }
}

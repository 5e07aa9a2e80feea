/*
 * Builds a login request from phone and password; Process copies four values from the matching
 * response: a success flag, error text, balance and a string array of top providers.
 */
using System;

namespace DataTransferObjects
{
    public class LoginLorraRelMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_LoginLorraRel Req;

        #endregion Переменные

        public bool Result { get; set; }
        public string ErrorDescription { get; set; }
        public decimal Balance { get; set; }
        public string[] TopProviders { get; set; }


        public LoginLorraRelMapper(string phone, string password)
        { Req = new Request_LoginLorraRel(phone, password); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_LoginLorraRel resp = dto as Response_LoginLorraRel;
            // All four assignments come after this check, so a null or foreign DTO leaves every
            // property unchanged.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
            ErrorDescription = resp.ErrorDescription;
            Balance = resp.Balance;
            // TopProviders shares the response's array rather than copying it.
            TopProviders = resp.TopProviders;
        }

        #endregion
    }
}

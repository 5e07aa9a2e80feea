/*
 * Builds a balance request from phone and password, hands that same object out through getDTO, and
 * lets Process copy the error text and balance from the matching response.
 */
using System;


namespace DataTransferObjects
{
    public class BalanceLorraRelMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_BalanceLorraRel Req;

        #endregion Переменные

        public string ErrorDescription { get; set; }
        public decimal Balance { get; set; }

        public BalanceLorraRelMapper(string phone, string password)
        { Req = new Request_BalanceLorraRel(phone, password);}

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_BalanceLorraRel resp = dto as Response_BalanceLorraRel;
            // The check runs before both assignments, so a wrong or null DTO leaves both
            // properties untouched.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            ErrorDescription = resp.ErrorDescription;
            Balance = resp.Balance;
        }

        #endregion
    }
}

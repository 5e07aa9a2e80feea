/*
 * Builds a write-off request from phone, password, a test-only flag, a terminal ID and a sum, and
 * Process reads back a success flag, error text and balance.
 */
using System;

namespace DataTransferObjects
{
    public class SpeedTraderWriteOffMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SpeedTraderWriteOff Req;

        #endregion Переменные

        public bool Result { get; set; }
        public string ErrorDescription { get; set; }
        public decimal Balance { get; set; }


        /// <summary>
        /// The arguments pass through unchanged; the sum's sign and range are not checked here.
        /// </summary>
        public SpeedTraderWriteOffMapper(string phone, string password, bool testOnly, long terminal, decimal sum)
        { Req = new Request_SpeedTraderWriteOff(phone, password, testOnly, terminal, sum); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SpeedTraderWriteOff resp = dto as Response_SpeedTraderWriteOff;
            // All three assignments follow this check, so a rejected DTO changes none of them.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            Result = resp.Result;
            ErrorDescription = resp.ErrorDescription;
            Balance = resp.Balance;
        }

        #endregion
    }
}

/*
 * Requests the payment-for-terminal flag for one terminal ID and copies it from the response
 * through Process.
 */
using System;

namespace DataTransferObjects
{
    public class GetPaymentForTerminalFlagMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetPaymentForTerminalFlag Req;

        #endregion Переменные

        public bool PaymentForTerminalFlag { get; set; }

        public GetPaymentForTerminalFlagMapper(long TerminalID)
        { Req = new Request_GetPaymentForTerminalFlag(TerminalID); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetPaymentForTerminalFlag resp = dto as Response_GetPaymentForTerminalFlag;
            // A null or foreign DTO throws; until a matching one is processed the flag reads
            // false, the bool default.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            PaymentForTerminalFlag = resp.PaymentForTerminalFlag;
        }

        #endregion
    }
}

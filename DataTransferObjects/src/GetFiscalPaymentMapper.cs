/*
 * Bundles terminal, transaction, sum, login, signature, salt and a need-result flag into one
 * fiscal payment request; Process then exposes the response's FiscalContextResult as PaymentData.
 */
using System;
using ClientServer;


namespace DataTransferObjects
{
    public class GetFiscalPaymentMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_GetFiscalPayment Req;

        #endregion Переменные

        public FiscalContextResult PaymentData { get; set; }

        /// <summary>
        /// This constructor checks none of its arguments before handing them to the request.
        /// </summary>
        public GetFiscalPaymentMapper(long TerminalId, long Transaction, decimal Sum, string LoginPerson, string Sgn, string Salt, bool NeedResult)
        { Req = new Request_GetFiscalPayment(TerminalId, Transaction, Sum, LoginPerson, Salt, Sgn, NeedResult); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_GetFiscalPayment resp = dto as Response_GetFiscalPayment;
            // A null or foreign DTO throws, leaving PaymentData as it was.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            PaymentData = resp.PaymentData;
        }

        #endregion
    }
}

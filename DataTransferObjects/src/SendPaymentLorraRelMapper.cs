/*
 * Builds a payment request from phone, password and a KitPayment object, then through Process
 * keeps the response's PaymentResult as PResult.
 */
using System;
using ClientServer.LorraRel;


namespace DataTransferObjects
{
    public class SendPaymentLorraRelMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_SendPaymentLorraRel Req;

        #endregion Переменные

        public PaymentResult PResult { get; set; }


        /// <summary>
        /// The payment object is handed to the request as is; this constructor neither checks nor
        /// copies it.
        /// </summary>
        public SendPaymentLorraRelMapper(string phone, string password, KitPayment payment)
        { Req = new Request_SendPaymentLorraRel(phone, password, payment); }

        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_SendPaymentLorraRel resp = dto as Response_SendPaymentLorraRel;
            // Null or a foreign DTO throws ArgumentException before PResult changes.
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            PResult = resp.PaymentResult;
        }

        #endregion
    }
}

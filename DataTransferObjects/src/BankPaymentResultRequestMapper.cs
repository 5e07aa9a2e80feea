/*
 * Asks the server for the result of one bank payment, identified by terminal and transaction
 * number, and keeps the integer the reply carries.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class BankPaymentResultRequestMapper : ITypeDTOMapper
    {
        private Request_BankPaymentResult Req;
        /// <summary>
        /// Holds 0, the default for int, until Process succeeds, so a zero here cannot by itself
        /// tell an answered request from an unanswered one.
        /// </summary>
        public int Answer { get; set; }

        public BankPaymentResultRequestMapper(long terminalid, long transactionNumber)
        {
            Req = new Request_BankPaymentResult(terminalid, transactionNumber);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_BankPaymentResult resp = dto as Response_BankPaymentResult;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            Answer = resp.Answer;
        }
    }
}

/*
 * Sends a terminal id with an array of transaction numbers and gets back an array of long values
 * from the reply in RegisteredTransactions.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class PaymentStateListMapper : ITypeDTOMapper
    {
        private Request_PaymentStateList Req;
        /// <summary>
        /// Null until Process runs. Nothing here requires its length to match the array that was
        /// sent.
        /// </summary>
        public long[] RegisteredTransactions { get; set; }

        public PaymentStateListMapper(long terminal_id, long[] transactions)
        {
            Req = new Request_PaymentStateList(terminal_id, transactions);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_PaymentStateList resp = dto as Response_PaymentStateList;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            RegisteredTransactions = resp.RegisteredTransactions;
        }
    }
}

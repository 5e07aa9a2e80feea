/*
 * Asks the server for the last transaction and receipt numbers for a terminal, in three protocol
 * forms. The base mapper sends only the terminal id. The _71 form adds salt, sign and login and
 * also returns ResultOfCheck, and the _72 form adds uniquekey on top of those. In every form the
 * request is built in the constructor and returned by getDTO, and Process copies the numbers out
 * of the matching reply type.
 */
using System;
using ClientServer;

namespace DataTransferObjects
{
    public class LastTransactionAndReceiptRequestMapper : ITypeDTOMapper
    {
        /// <summary>
        /// Built once in the constructor and never replaced, so getDTO returns the same instance
        /// each time.
        /// </summary>
        private Request_LastTransactionAndReceipt Req;
        /// <summary>
        /// Stays 0 until Process copies it from a Response_LastTransactionAndReceipt.
        /// </summary>
        public virtual long LastTransaction { get; set; }
        public virtual long LastReceipt { get; set; }

        public LastTransactionAndReceiptRequestMapper(long terminal_id)
        {
            Req = new Request_LastTransactionAndReceipt(terminal_id);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_LastTransactionAndReceipt resp = dto as Response_LastTransactionAndReceipt;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.LastReceipt = resp.LastReceipt;
            this.LastTransaction = resp.LastTransaction;
        }
    }

    /// <summary>
    /// Same as LastTransactionAndReceiptRequestMapper plus a ResultOfCheck flag, which is false
    /// until Process runs.
    /// </summary>
    public class LastTransactionAndReceiptRequestMapper_71 : ITypeDTOMapper
    {
        private Request_LastTransactionAndReceipt_71 Req;
        public virtual long LastTransaction { get; set; }
        public virtual long LastReceipt { get; set; }
        public virtual bool ResultOfCheck { get; set; }


        /// <summary>
        /// The argument order is salt, then sign, then login, and it is passed to the request in
        /// that same order.
        /// </summary>
        public LastTransactionAndReceiptRequestMapper_71(long terminal_id, string salt, string sign, string login)
        {
            Req = new Request_LastTransactionAndReceipt_71(terminal_id, salt, sign, login);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            Response_LastTransactionAndReceipt_71 resp = dto as Response_LastTransactionAndReceipt_71;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.LastReceipt = resp.LastReceipt;
            this.LastTransaction = resp.LastTransaction;
            this.ResultOfCheck = resp.ResultOfCheck;
        }
    }

    /// <summary>
    /// Запрос последней транзакции и чека для версии протокола 72.
    /// </summary>
    public class LastTransactionAndReceiptRequestMapper_72 : ITypeDTOMapper
    {
        private Request_LastTransactionAndReceipt_72 Req;
        public virtual long LastTransaction { get; set; }
        public virtual long LastReceipt { get; set; }
        public virtual bool ResultOfCheck { get; set; }

        /// <summary>
        /// Takes the _71 arguments in the same order, with uniquekey appended last.
        /// </summary>
        public LastTransactionAndReceiptRequestMapper_72(long terminal_id, string salt, string sign, string login, string uniquekey)
        {
            Req = new Request_LastTransactionAndReceipt_72(terminal_id, salt, sign, login,uniquekey);
        }

        public virtual BaseDTO getDTO()
        {
            return Req;
        }

        public void Process(BaseDTO dto)
        {
            // Only a Response_LastTransactionAndReceipt_72 or a subtype passes; other replies
            // throw ArgumentException.
            Response_LastTransactionAndReceipt_72 resp = dto as Response_LastTransactionAndReceipt_72;
            if (resp == null)
                throw new ArgumentException("Неверный аргумент");

            this.LastReceipt = resp.LastReceipt;
            this.LastTransaction = resp.LastTransaction;
            this.ResultOfCheck = resp.ResultOfCheck;
        }
    }




}

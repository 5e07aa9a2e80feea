/*
 * Requests archived payments with a request built from a terminal ID and a last payment date and
 * time, and stores the response's list in Payments.
 */
using System;
using System.Collections.Generic;
using ClientServer;

namespace DataTransferObjects
{
    public class PaymentBaseMapper : ITypeDTOMapper
    {
        #region Переменные

        Request_PaymentBase pbReq;

        #endregion Переменные

        public List<ArchivalPayment> Payments { get; set; }
        
        public PaymentBaseMapper(long terminal_id, DateTime lastPaymentDateTime)
        { pbReq = new Request_PaymentBase(terminal_id, lastPaymentDateTime); }


        #region ITypeDTOMapper Members

        public virtual BaseDTO getDTO()
        {
            return pbReq;
        }

        public void Process(BaseDTO dto)
        {
            Response_PaymentBase resp = dto as Response_PaymentBase;
            if (resp == null)
            {
                throw new ArgumentException("Неверный аргумент");
            }
            // Payments is the response's own List, not a copy, so adding or removing items affects
            // both.
            Payments = resp.Payments;
        }

        #endregion
    }
}

/*
 * Turns a sequence of payment DTOs into signed SafePayment objects. Each DTO's fields are copied
 * into a new SafePayment, and a signature is built from the current PersonData login, the MD5 of
 * its password, its terminal id and that payment. The signature is then stored in Sign.
 */
using System;
using System.Collections.Generic;
using ClientServer;
using pelranix;

namespace WinClient.DataLayer
{
    public class PaymentConverter
    {
        public virtual IEnumerable<SafePayment> Convert(IEnumerable<PaymentDto> items)
        {
            List<SafePayment> payments = new List<SafePayment>();

            foreach (PaymentDto payment in items)
            {
                SafePayment p = new SafePayment(payment.TransactionNumber, payment.ServiceID, payment.AccountNumber, payment.AmountFrom, 
                    payment.AmountTo, payment.ReceiptNumber, payment.ReceiptDateTime, payment.TerminalID, string.Empty, payment.Login,
                    "1", string.Empty);

                // подписываем
                string hash = Security.GetSignForPayment(PersonData.Data.Login, Security.Get_MD5(PersonData.Data.Password), PersonData.Data.Terminal_id.ToString(), p);

                p.Sign = hash;
                payments.Add(p);
            }

            // The list is filled eagerly from the whole input, and an empty input gives an empty
            // list.
            return payments;
        }
    }
}

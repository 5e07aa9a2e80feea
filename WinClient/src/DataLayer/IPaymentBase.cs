/*
 * Declares a store of payment records: callers add one payment, update one or many, and read the
 * full list, the unsent count and a lookup by service, account and amount.
 */
using System.Collections.Generic;

namespace WinClient.DataLayer
{
    public interface IPaymentBase
    {
        List<PaymentDto> Payments { get; }

        void AddPayment(PaymentDto payment);

        void Update(List<PaymentDto> payments);

        void Update(PaymentDto payment);

        int NotSendingCount { get; }

        PaymentDto GetTally(string serviceId, string accountNumber, decimal amountFrom);

        event System.EventHandler OnPaymentCountChange;
    }
}

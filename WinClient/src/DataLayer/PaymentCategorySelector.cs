/*
 * Splits a payment list into two views: up to ten payments waiting to be sent, and sent payments
 * whose state is not yet final. Each property re-runs its query over the list given to the
 * constructor on every read.
 */
using System.Collections.Generic;
using System.Linq;
using WinClient.Core;

namespace WinClient.DataLayer
{
    public class PaymentCategorySelector
    {
        private List<PaymentDto> AllPayments { get; set; }

        public PaymentCategorySelector(List<PaymentDto> payments)
        {
            AllPayments = payments;
        }

        public List<PaymentDto> PaymentsForSend
        {
            get
            {
                // Takes the first ten Process payments in list order; the rest wait for a later
                // read.
                return AllPayments
                    .Where(x => x.Status == PaymentStatus.Process)
                    .Take(10)
                .ToList();
            }
        }

        public List<PaymentDto> PaymentsForState
        {
            get
            {
                // No limit here; every sent payment without a final state code is returned.
                return AllPayments
                    .Where(x => x.Status == PaymentStatus.Sended
                    && !PaymentHelper.IsFinalState(x.State.Code))
                 .ToList();
            }
        }
    }
}

/*
 * Applies edited field values to an existing payment and saves it through PaymentBase.Update.
 * Callers set AccountNumber, AmountFrom, AmountTo, ServiceID and Payment before the worker runs.
 * ExecuteInternal copies each value that differs onto Payment, stamps a note when anything
 * changed, then sets the status from the constructor flag.
 */
using System;
using WinClient.Properties;
using WinClient.DataLayer;

namespace WinClient.Core.Workers
{
    class EditPaymentWorker : AbstractWorker
    {
        public string AccountNumber
        {
            get;
            set;
        }

        public decimal AmountFrom
        {
            get;
            set;
        }

        public decimal AmountTo
        {
            get;
            set;
        }

        public string ServiceID
        {
            get;
            set;
        }

        public PaymentDto Payment
        {
            get;
            set;
        }

        protected override string ErrorMessage
        {
            get
            {
                return "Ошибка при сохранении платежа";
            }
        }

        private bool isInQueue;
        /// <summary>
        /// The flag fixed here chooses the saved status: true gives InQueue, false gives Process.
        /// </summary>
        public EditPaymentWorker(bool isInQueue)
        {
            this.isInQueue = isInQueue;
        }

        /// <summary>
        /// Payment must be set before this runs, since a null Payment throws on the first
        /// comparison.
        /// </summary>
        protected override void ExecuteInternal()
        {
            bool hadEdited = false;
            if (Payment.AccountNumber != AccountNumber)
            {
                Payment.AccountNumber = AccountNumber;
                hadEdited = true;
            }
            if (Payment.AmountFrom != AmountFrom)
            {
                Payment.AmountFrom = AmountFrom;
                hadEdited = true;
            }
            if (Payment.AmountTo != AmountTo)
            {
                Payment.AmountTo = AmountTo;
                hadEdited = true;
            }
            if (Payment.ServiceID != ServiceID)
            {
                Payment.ServiceID = ServiceID;
                hadEdited = true;
            }

            // Additional is overwritten only when at least one field differed, so an unchanged
            // payment keeps its earlier note.
            if (hadEdited)
                Payment.Additional = string.Format("Платеж отредактирован {0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));

            // The status is set and the payment saved even when nothing was edited.
            if (isInQueue)
                Payment.Status = PaymentStatus.InQueue;
            else
                Payment.Status = PaymentStatus.Process;

            PaymentBase.Update(Payment);
        }
    }
}

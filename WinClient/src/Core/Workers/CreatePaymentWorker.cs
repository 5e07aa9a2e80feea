/*
 * Builds cash payment records for an account and provider, either as a single payment or split
 * into several parts. ExecuteInternal checks the inputs, chooses one status for every part, then
 * calls AddPayment once per part. AddPayment calls TerminalData.Data.Increment before reading
 * Last_transaction and Last_receipt, then hands the record to PaymentBase. The result is in
 * Payment when no split is asked for, and in Payments otherwise, even when only one part is made.
 */
using System;
using System.Collections.Generic;
using pelranix;
using System.ServiceModel;
using WinClient.Helpers;
using System.Windows;
using WinClient.DataLayer;
using System.ServiceModel.Configuration;
using ClientSettings = WinClient.Helpers.ClientSettings;

namespace WinClient.Core.Workers
{
    internal class CreatePaymentWorker : AbstractWorker
    {
        /// <summary>
        /// Read only for IsEnableTimeoutPayment when the status is chosen.
        /// </summary>
        private ClientSettings clientSettings;

        public string AccountNumber
        { get; set; }

        public decimal AmountFrom
        { get; set; }

        public decimal AmountTo
        { get; set; }

        public string ServiceID
        { get; set; }

        public bool InQueue
        { get; set; }

        public PaymentDto Payment
        {
            get;
            private set;
        }

        public List<PaymentDto> Payments
        {
            get;
            private set;
        }

        public bool NeedPaymentSplit { get; set; }

        public decimal SplitSum { get; set; }

        public CreatePaymentWorker()
        {
            clientSettings = new ClientSettings();
            // Default cap on each part. When NeedPaymentSplit is set, ExecuteInternal overwrites
            // it, so a value assigned by a caller is not used.
            SplitSum = 10000;
        }

        protected override string ErrorMessage
        {
            get { return "Ошибка при создании платежа"; }
        }

        protected override void ExecuteInternal()
        {
            if (string.IsNullOrEmpty(AccountNumber))
            {
                ActionResult.IsSucceed = false;
                this.ActionResult.Message = "Не задан номер счета";
                return;
            }

            if (string.IsNullOrEmpty(ServiceID))
            {
                ActionResult.IsSucceed = false;
                this.ActionResult.Message = "Не задан провайдер";
                return;
            }

            // InQueue takes priority over the timeout setting. Without either, the status stays
            // Process.
            PaymentStatus status = PaymentStatus.Process;
            if (InQueue)
            {
                status = PaymentStatus.InQueue;
            }
            else if (clientSettings.IsEnableTimeoutPayment)
            {
                status = PaymentStatus.Waiting;
            }

            if (NeedPaymentSplit)
            {
                // A provider ID starting with "c" caps each part at 14950. Every other provider
                // caps it at 10000.
                if (ServiceID.StartsWith("c"))
                {
                    SplitSum = 14950;
                }
                else
                {
                    SplitSum = 10000;
                }

                Payments = new List<PaymentDto>();

                // The comparison is strict, so an amount exactly equal to the cap becomes one
                // payment.
                if (AmountFrom > SplitSum)
                {
                    // For example, with AmountFrom 25000, AmountTo 24000 and cap 10000, count is
                    // 2, fraction is 5000 and credit is (24000 - 5000) / 2 = 9500. That gives two
                    // parts of 10000 / 9500 and one part of 5000 / 5000.
                    int count = (int)(AmountFrom / SplitSum);
                    var fraction = AmountFrom - SplitSum * count;
                    var credit = (AmountTo - fraction) / count;

                    for (int i = 0; i < count; i++)
                    {
                        PaymentDto pm = AddPayment(SplitSum, credit, status);
                        Payments.Add(pm);
                    }

                    // The fraction is zero when AmountFrom is an exact multiple of the cap, so no
                    // remainder part is added.
                    if (fraction > 0)
                    {
                        PaymentDto pm = AddPayment(fraction, fraction, status);
                        Payments.Add(pm);
                    }
                }
                else
                {
                    // если оплата без сплитовки, то паёмент также возвращается как сивок
                    PaymentDto pm = AddPayment(AmountFrom, AmountTo, status);
                    Payments.Add(pm);
                }
            }
            else
                Payment = AddPayment(AmountFrom, AmountTo, status);
        }

        private PaymentDto AddPayment(decimal amountFrom, decimal amountTo, PaymentStatus status)
        {
            // The counter is incremented before Last_transaction is read for the new record.
            TerminalData.Data.Increment();
            PaymentDto cashPayment = new PaymentDto(TerminalData.Data.Last_transaction, ServiceID, PersonData.Data.Login, AccountNumber, amountFrom, amountTo, TerminalData.Data.Last_receipt,
                DateTime.Now, PersonData.Data.Terminal_id, status);

            PaymentBase.AddPayment(cashPayment);
            return cashPayment;
        }
    }
}

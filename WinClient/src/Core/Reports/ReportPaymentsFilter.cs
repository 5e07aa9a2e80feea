using System;

namespace WinClient.Core.Reports
{
    /// <summary>
    /// Report criteria: a period and terminal, together with the totals of successful payments.
    /// </summary>
    public class ReportPaymentsFilter
    {
        /// <summary>
        /// Период отчета с.
        /// </summary>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Период отчета по.
        /// </summary>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// ID терминала
        /// </summary>
        public string TerminalID { get; set; }

        /// <summary>
        /// Количество успешных платежей
        /// </summary>
        public decimal SuccessfulPaymentsCount { get; set; }

        /// <summary>
        /// Сумма успешных платежей с
        /// </summary>
        public decimal SuccessfulPaymentsAmountFrom { get; set; }

        /// <summary>
        /// Сумма успешных платежей по
        /// </summary>
        public decimal SuccessfulPaymentsAmountTo { get; set; }
    }
}

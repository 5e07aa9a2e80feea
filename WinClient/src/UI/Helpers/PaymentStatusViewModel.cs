using WinClient.Core;

namespace WinClient.UI.Helpers
{
    /// <summary>
    /// Статус платежа (используется для биндинга)
    /// </summary>
    internal class PaymentStatusViewModel
    {
        /// <summary>
        /// Binding model pairing a display name with both the detailed status and the client-facing
        /// state.
        /// </summary>
        public string Name { get; set; }
        public PaymentStatus Status { get; set; }
        /// <summary>
        /// Статус состояние (мин. инфо для клиента)
        /// </summary>
        public PaymentState State { get; set; }
    }
}

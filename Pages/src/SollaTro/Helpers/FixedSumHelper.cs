namespace Pages.SollaTro.Helpers
{
    /// <summary>Суммы, заданные до страницы ввода фиксированной суммы</summary>
    public static class FixedSumHelper
    {
        /// <summary>Сумма услуги</summary>
        public static decimal ServiceSumm { get; set; }

        /// <summary>Сумма с комиссией</summary>
        public static decimal SummWithComission { get; set; }
    }
}

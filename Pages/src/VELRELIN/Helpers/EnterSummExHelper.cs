namespace Pages.VELRELIN
{
    /// <summary>Суммы, заданные до страницы ввода денег с фиксированной суммой</summary>
    public static class EnterSummExHelper
    {
        /// <summary>Сумма услуги</summary>
        public static decimal ServiceSumm { get; set; }

        /// <summary>Сумма с комиссией</summary>
        public static decimal SummWithComission { get; set; }
    }
}

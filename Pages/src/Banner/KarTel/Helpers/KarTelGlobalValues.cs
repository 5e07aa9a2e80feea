namespace Pages.Banner.KarTel.Helpers
{
    /// <summary>Тарифы KarTel и выбор абонента</summary>
    public static class KarTelGlobalValues
    {
        public static string Tariff1 { get; set; }

        public static string Tariff2 { get; set; }

        /// <summary>Выбранный тариф</summary>
        public static string CurrentTariff { get; set; }

        public static string Phone { get; set; }
    }
}

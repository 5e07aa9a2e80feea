namespace Pages.Banner.Utinet.Helpers
{
    /// <summary>Платеж Utinet, общий для страниц</summary>
    public static class UtinetGlobalValues
    {
        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        /// <summary>Сумма к оплате услуги</summary>
        public static decimal SummToPay { get; set; }

        /// <summary>Внесенная сумма</summary>
        public static decimal AmountFrom { get; set; }
    }
}

namespace Pages.Banner.Promo
{
    /// <summary>Состояние промо-баннера</summary>
    public static class GlobalValues
    {
        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }
    }
}

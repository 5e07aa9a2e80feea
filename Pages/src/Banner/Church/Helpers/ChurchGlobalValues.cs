namespace Pages.Banner.Church.Helpers
{
    /// <summary>Данные текущего заказа в церкви, общие для страниц баннера</summary>
    public static class ChurchGlobalValues
    {
        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        public static string ServiceID { get; set; }

        public static string Phone { get; set; }

        /// <summary>Имена для поминовения</summary>
        public static string Names { get; set; }

        /// <summary>Стоимость выбранной услуги</summary>
        public static decimal PaymentSumm { get; set; }

        /// <summary>Внесенная сумма</summary>
        public static decimal AmountFrom { get; set; }

        /// <summary>Номер платежа: имена и телефон</summary>
        public static string FullNumber
        {
            get { return string.Format("names={0};phone={1}", Names, Phone); }
        }
    }
}

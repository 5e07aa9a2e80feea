namespace Pages.Tele2SP.Helpers
{
    /// <summary>Покупка в салоне Tele2: номер, услуга и суммы</summary>
    public static class GlobalValuesTele2SP
    {
        /// <summary>Страница, с которой пришли (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        public static string ServiceId { get; set; }

        /// <summary>Номер абонента</summary>
        public static string AccountNumber { get; set; }

        /// <summary>Реквизиты выбранной услуги</summary>
        public static string ServiceAccountNumber { get; set; }

        /// <summary>Стоимость покупки</summary>
        public static decimal SummToPay { get; set; }

        /// <summary>Внесенная сумма</summary>
        public static decimal AmountFromSumm { get; set; }

        /// <summary>Номер платежа: номер абонента и реквизиты услуги, если они есть</summary>
        public static string FullNumber
        {
            get
            {
                return string.IsNullOrEmpty(ServiceAccountNumber)
                    ? AccountNumber
                    : AccountNumber + ";" + ServiceAccountNumber;
            }
        }
    }
}

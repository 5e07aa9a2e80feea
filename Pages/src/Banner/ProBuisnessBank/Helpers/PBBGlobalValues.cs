using pelranix;

namespace Pages.Banner.ProBuisnessBank.Helpers
{
    /// <summary>Анкета и платеж баннера ProBuisnessBank, общие для страниц</summary>
    public static class PBBGlobalValues
    {
        /// <summary>Код услуги банка (значение выбрано, код не задает его)</summary>
        public static string ServiceID = "1014";

        public static ProviderItem PBBProvider { get; set; }

        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        public static string Name { get; set; }

        public static int? Age { get; set; }

        public static string Phone { get; set; }

        public static string City { get; set; }

        /// <summary>Внесенная сумма</summary>
        public static decimal AmountFrom { get; set; }

        /// <summary>Номер платежа из анкеты, телефон десятизначный: "9161234567" дает "+7(916)123-45-67"</summary>
        public static string FullNumber
        {
            get
            {
                return string.Format("userName={0};age={1};terminalCity={2};phone=+7({3}){4}-{5}-{6}",
                    Name, Age, City,
                    Phone.Substring(0, 3), Phone.Substring(3, 3), Phone.Substring(6, 2), Phone.Substring(8, 2));
            }
        }
    }
}

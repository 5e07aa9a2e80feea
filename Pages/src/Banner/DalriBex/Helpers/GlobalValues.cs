using System;

namespace Pages.Banner.DalriBex.Helpers
{
    /// <summary>Анкета кредитного баннера DalriBex, общая для страниц</summary>
    public static class GlobalValues
    {
        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        public static string Name { get; set; }

        public static string Surname { get; set; }

        public static string Lastname { get; set; }

        /// <summary>Дата рождения</summary>
        public static DateTime Date { get; set; }

        public static string Phone { get; set; }
    }
}

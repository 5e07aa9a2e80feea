using System;

namespace Pages.Banner.StoLoto.Helpers
{
    /// <summary>Текущая покупка билета СтоЛото, общая для страниц</summary>
    public static class SLGlobalValues
    {
        /// <summary>Страница, с которой пришли в баннер (для возврата)</summary>
        public static object PaymentSystemIndexPage { get; set; }

        public static StoLotoGame GameType { get; set; }

        /// <summary>Номер тиража</summary>
        public static long DrawNumber { get; set; }

        public static DateTime DrawTime { get; set; }

        /// <summary>Номер новогоднего тиража Русского лото, -1 если он не загружен</summary>
        public static long NYDrawNumber { get; set; }

        /// <summary>Ставка (номер билета или выбранные числа)</summary>
        public static string TicketNumber { get; set; }

        /// <summary>Цена билета</summary>
        public static int SumToPay { get; set; }

        /// <summary>Телефон игрока без 7</summary>
        public static string PhoneNumber { get; set; }

        /// <summary>Число тиражей, на которые играет билет</summary>
        public static int DrawsCount { get; set; }

        /// <summary>Множитель ставки</summary>
        public static int Multiplier { get; set; }

        /// <summary>История покупки билета; сбрасывается после расчета</summary>
        public static object History { get; set; }

        /// <summary>
        /// Начинает покупку билета в выбранной игре и тираже: ставка, цена и телефон прежней
        /// покупки сбрасываются, билет играет в одном тираже с множителем 1.
        /// </summary>
        public static void StartNewGame(StoLotoGame game, long drawNumber, DateTime drawTime)
        {
            GameType = game;
            DrawNumber = drawNumber;
            DrawTime = drawTime;
            TicketNumber = string.Empty;
            SumToPay = 0;
            PhoneNumber = string.Empty;
            DrawsCount = 1;
            Multiplier = 1;
        }
    }
}

/*
 * Returns one randomly chosen line from a fixed list of currency codes and trading platform hints.
 * A separate fixed line is returned if choosing fails.
 */
namespace Integrator.States.Banner.SpeedTrader.Helpers
{
    using System;
    using System.Collections.Generic;
    using pelranix;

    public static class LoadingText
    {
        /// <summary>
        /// The list holds 15 entries. Adding or removing lines needs no other change, because the
        /// index range comes from texts.Count.
        /// </summary>
        static IList<string> texts = new List<String>()
                    {
                        "USD - доллар США.",
                        "Окно настроек находится в левом верхнем углу платформы SpeedTrader.",
                        "EUR - евро.",
                        "При загрузке платформы в чат подгружаются последние 30 сообщений трейдеров.",
                        "GBP - Фунт стерлингов.",
                        "Поле \"В банке\" показывает общее количество денежных средств на балансе.",
                        "JPY - японская иена.",
                        "Поле \"В торгах\" показывает количество денежных средств для открытия сделки.",
                        "CNY - китайский юань.",
                        "Поле \"Иностранной валюты\" показывает количество валюты, купленной на сумму сделки.",
                        "Баллы начисляются в размере 1% от каждой плюсовой сделки.",
                        "При открытой сделке, цветовой индикатор показывает результаты текущей сделки.",
                        "Последние сдеки всех трейдеров можно увидеть в правом верхнем углу платформы.",
                        "Информацию по горячим клавишам можно прочитать в настройках платформы.",
                        "Топы показывают наиболее успешных трейдеров за день, неделю, месяц."
                    };

        public static string GetRandomString()
        {
            try
            {
                Random rand = new Random();
                // The upper bound of Random.Next is exclusive, so with 15 texts the index runs
                // from 0 to 14 and stays inside the list.
                int index = rand.Next(0, texts.Count);
                return texts[index];
            }
            catch
            {
                // This line is returned only when choosing a line throws. For example, an empty
                // list makes Next(0, 0) return 0, and texts[0] then throws.
                return "Баллы можно перевести на балансовый счет, если их больше 50.";
            }
        }
    }
}

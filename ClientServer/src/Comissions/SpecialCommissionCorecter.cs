using System;

namespace Comissions
{
    public class SpecialCommissionCorecter
    {
        /// <summary>
        /// For the listed service IDs the amount is cut to whole units, e.g. 150.75 becomes 150;
        /// other IDs pass unchanged.
        /// </summary>
        public decimal GetSumm(decimal summ, string service_id)
        {
            // DBC-277 - Кат.:
            // корректируем суммы платежей
            // - Поставщ. Розничн. сети Евросеть: MPT-100, LifeCell – сумма комиссии берется целая.
            // - Кошелек Яндекс.Дэньги – оставляем только целую сумму.
            if (service_id == "7b" || service_id == "7c" || service_id == "7d" || service_id == "1") // Евросеть
                return Math.Truncate(summ);

            return summ;
        }
    }
}

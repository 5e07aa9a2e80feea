/*
 * A commission rule for one amount range and one daily time window, owned by a ProfileItem whose
 * ExecuteSubprofile takes the first item in its list for which IsExecute(amount, time) holds. Once
 * chosen, GetCommission gives the fee for an amount, GetAmountFrom the total to charge so a wanted
 * sum remains, and Commission a Russian text of the terms. Min and max bounds are nullable, null
 * meaning no bound, and both calculations apply the minimum before the maximum.
 */
using System;

namespace Comissions
{
    public class SubProfileItem : IComparable
    {
        // id просто добавил для будущих примеров, в текущем случае они не важны
        private long _id;

        /// <summary>
        /// Set by ProfileItem.AddSubprofile when this item is added to its list.
        /// </summary>
        private ProfileItem _profileItem; //Тот представитель профиля чей это сабпрофиль

        // номер сабпрофиля в списке у представителя
        private int _order;

        // время когда начинает действовать комиссия Час:Минута (от)
        private int _fromHour;

        /// <summary>
        /// Minutes of the start time; IsExecute adds second 0, so the window opens at the start of
        /// that minute.
        /// </summary>
        private int _fromMinutes;

        // время когда начинает действовать комиссия Час:Минута (до)
        private int _toHour;

        /// <summary>
        /// Minutes of the end time; IsExecute adds second 59, so the whole end minute is included.
        /// </summary>
        private int _toMinutes;

        // минимальная/максимальная сумма в рублях при которых действует комиссия (от)
        private decimal _fromAmount;

        // минимальная/максимальная сумма в рублях при которых действует комиссия (до)
        private decimal _toAmount;

        /// <summary>
        /// Минимальная сумма комисии 
        /// </summary>
        private decimal? _minCommission;

        /// <summary>
        /// Upper bound on the commission; null means no cap.
        /// </summary>
        private decimal? _maxCommission;

        /// <summary>
        /// Сумма в процентах
        /// </summary>
        private decimal _percentCommission;

        /// <summary>
        /// Сумма в рублях
        /// </summary>
        private decimal _fixedCommission;

        #region Hibernete

        /// <summary>
        /// Defaults the window end to 23:59, so with the start fields left at 0 the item matches
        /// all day, 0:00:00 to 23:59:59.
        /// </summary>
        public SubProfileItem()
        {
            ToMinutes = 59;
            ToHour = 23; //default
        }

        #endregion

        /// <summary>
        /// Values are stored as given; hours outside 0–23 or minutes outside 0–59 make IsExecute
        /// throw ArgumentOutOfRangeException when it builds the DateTime.
        /// </summary>
        public SubProfileItem(int order,
                              int fromHour, int fromMinutes,
                              int toHour, int toMinutes,
                              decimal fromAmount, decimal toAmount,
                              decimal percentCommission, decimal fixedCommission,
            decimal? minCommission, decimal? maxCommission)
        {
            // для использования в коде
            _order = order;

            _fromHour = fromHour;
            _fromMinutes = fromMinutes;

            _toHour = toHour;
            _toMinutes = toMinutes;

            _fromAmount = fromAmount;
            _toAmount = toAmount;

            _fixedCommission = fixedCommission;
            _percentCommission = percentCommission;

            _minCommission = minCommission;
            _maxCommission = maxCommission;
        }


        #region Геттеры и сеттеры

        public virtual long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public virtual int FromHour
        {
            get { return _fromHour; }
            set { _fromHour = value; }
        }

        public virtual int FromMinutes
        {
            get { return _fromMinutes; }
            set { _fromMinutes = value; }
        }

        public virtual int ToHour
        {
            get { return _toHour; }
            set { _toHour = value; }
        }

        public virtual int ToMinutes
        {
            get { return _toMinutes; }
            set { _toMinutes = value; }
        }

        public virtual decimal? MinCommission
        {
            get { return _minCommission; }
            set { _minCommission = value; }
        }

        public virtual decimal? MaxCommission
        {
            get { return _maxCommission; }
            set { _maxCommission = value; }
        }

        public virtual decimal FixedCommission
        {
            get { return _fixedCommission; }
            set { _fixedCommission = value; }
        }

        public virtual decimal PercentCommission
        {
            get { return _percentCommission; }
            set { _percentCommission = value; }
        }

        public virtual decimal FromAmount
        {
            get { return _fromAmount; }
            set { _fromAmount = value; }
        }

        public virtual decimal ToAmount
        {
            get { return _toAmount; }
            set { _toAmount = value; }
        }

        public virtual ProfileItem ProfileItem
        {
            get { return _profileItem; }
            set { _profileItem = value; }
        }

        #endregion

        /// <summary>
        /// Выполняется ли данный профиль в передаваемое время и с передаваемой суммой
        /// </summary>
        /// <param name="Amount">Сумма операции</param>
        /// <param name="currentTime">Время</param>
        /// <returns></returns>
        public virtual bool IsExecute(decimal Amount, DateTime currentTime)
        {
            // Both bounds are placed on the calendar day of currentTime, so the window lies within
            // one day: with From 9:00 and To 18:30, 18:30:45 matches and 18:31:00 does not. The
            // amount bounds are inclusive too.
            DateTime fromDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, FromHour, FromMinutes, 0);
            DateTime toDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, ToHour, ToMinutes, 59);

            return Amount >= _fromAmount &&
                   Amount <= _toAmount &&
                   currentTime >= fromDate &&
                   currentTime <= toDate;
        }

        /// <summary>
        /// Выполняется ли данный профиль в переданное время
        /// </summary>
        /// <param name="currentTime">Текущее время (NB! суммы в расчет НЕ берется)</param>
        /// <returns>да/нет в зависимости от того выполнение профиля в данное время</returns>
        public virtual bool IsExecute(DateTime currentTime)
        {
            // Same window as the other overload, without the amount range.
            DateTime fromDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, FromHour, FromMinutes, 0);
            DateTime toDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, ToHour, ToMinutes, 59);

            return currentTime >= fromDate && currentTime <= toDate;
        }

        /// <summary>
        /// Возвращает комиссию с учетом минимума и максимума
        /// </summary>
        /// <param name="Amount"></param>
        /// <returns></returns>
        public virtual decimal GetCommission(decimal Amount)
        {
            // The percent is taken of the amount, then the fixed part is added: 1000 at 1.5% plus
            // 10 gives 25; a minimum of 30 raises it to 30, a maximum of 20 lowers it to 20.
            decimal commission = Amount / 100 * PercentCommission + FixedCommission;
            if (MinCommission != null && commission < MinCommission)
            {
                if (MinCommission.HasValue)
                    commission = MinCommission.Value;
            }

            // Applied after the minimum, so when MinCommission exceeds MaxCommission the maximum
            // wins.
            if (MaxCommission != null && commission > MaxCommission)
            {
                if (MaxCommission.HasValue)
                    commission = MaxCommission.Value;
            }
            return commission;
        }

        /// <summary>
        /// Получить сумму для платежа зная сумму которую хотят получить
        /// </summary>
        /// <param name="amountTo"></param>
        /// <returns></returns>
        public virtual decimal GetAmountFrom(decimal amountTo)
        {
            // Estimates the gross by dividing by the share left after the percent, then adds the
            // fixed part and clamps the difference: 990 at 1% gives 990 / 0.99 = 1000, a
            // commission of 10, and with a minimum of 15 the result is 1005.
            decimal initialAmount = amountTo;

            decimal percentagePart = 1 - PercentCommission / 100;
            // At 100% or more no share is left, so the division is skipped and only the fixed part
            // is added.
            if (percentagePart > 0)
            {
                initialAmount = amountTo / percentagePart;
                // Math.Round on a decimal rounds to two places, with midpoints going to the even
                // digit by default.
                initialAmount = Math.Round(initialAmount, 2);
            }

            initialAmount = initialAmount + FixedCommission;
            decimal Delta = initialAmount - amountTo;
            if (MinCommission != null && Delta < MinCommission)
            {
                if (MinCommission.HasValue)
                    Delta = MinCommission.Value;
            }

            if (MaxCommission != null && Delta > MaxCommission)
            {
                if (MaxCommission.HasValue)
                    Delta = MaxCommission.Value;
            }
            return amountTo + Delta;
        }

        /// <summary>
        /// Starts with a phrase and appends the percent and/or fixed parts; with neither, the whole
        /// text is replaced by a "not charged" phrase, and the min and max clauses are still
        /// appended to it. G5 prints at most five significant digits, while a fixed-only amount
        /// uses plain decimal formatting.
        /// </summary>
        public virtual string Commission()
        {
            string result = "составляет ";
            string RUB = " р";

            if (PercentCommission == 0 && FixedCommission != 0)
                result += FixedCommission + RUB;
            else if (PercentCommission != 0 && FixedCommission == 0)
                result += String.Format("{0:G5}%", PercentCommission);
            else if (PercentCommission != 0 && FixedCommission != 0)
                result += String.Format("{0:G5}%", PercentCommission) + " + " + String.Format("{0:G5}", FixedCommission) + RUB;
            else
                result = "не взымается";

            if (MinCommission != null)
                result += ", но не менее " + String.Format("{0:G5}", MinCommission) + RUB;

            // The connective before the maximum depends on whether a minimum clause was already
            // written.
            if (MaxCommission != null)
            {
                if (MinCommission != null)
                    result += " и не более " + String.Format("{0:G5}", MaxCommission) + RUB;
                else
                    result += ", но не более " + String.Format("{0:G5}", MaxCommission) + RUB;
            }

            return result;
        }

        #region IComparable Members

        /// <summary>
        /// Orders by Order ascending; an object that is not a SubProfileItem, null included,
        /// compares as equal.
        /// </summary>
        public virtual int CompareTo(Object obj)
        {
            if (obj is SubProfileItem)
            {
                SubProfileItem other = (SubProfileItem)obj;
                if (this.Order > other.Order)
                    return 1;
                else if (this.Order < other.Order)
                    return -1;
                else return 0;
            }
            else return 0;
        }

        #endregion
    }
}

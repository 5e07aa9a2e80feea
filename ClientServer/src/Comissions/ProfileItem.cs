using System;
using System.Collections.Generic;

namespace Comissions
{
    /// <summary>
    /// Commission profile holding an ordered list of subprofiles, each an amount range and a
    /// time-of-day window.
    /// </summary>
    public class ProfileItem
    {
        // id просто добавил для будущих примеров, в текущем случае они не важны
        private long _id;
        private string _name;
        private long _authorID;
        #region Хибернейт

        public ProfileItem() { }

        public ProfileItem(long id)
        {
            _id = id;
        }

        #endregion
        /// <summary>
        /// Starts as an empty list so AddSubprofile works on a new object; the setter may replace
        /// it with null, which ExecuteSubprofile tolerates but AddSubprofile does not.
        /// </summary>
        private IList<SubProfileItem> _subprofiles = new List<SubProfileItem>();

        /// <summary>
        /// Выполняет профиль по данному платежу и возвращает подпрофиль который ему соответствует
        /// Если не одного из подпрофилей не соответствует то возвращается null
        /// </summary>
        /// <param name="Amount">Cумма платежа</param>
        /// <param name="currentDate">Время проверки</param>
        /// <returns>Подпрофиль который выполняется однозачно или null</returns>
        public virtual SubProfileItem ExecuteSubprofile(decimal Amount, DateTime currentDate)
        {
            // перебираем все подпрофили если хоть одни из них выполняется, то возвращаем этот подпрофиль, иначе возвращаем null
            if (Subprofiles != null)
                foreach (SubProfileItem item in Subprofiles)
                    if (item.IsExecute(Amount, currentDate))
                        return item;

            // First match in list order wins, so overlapping subprofiles depend on the order of
            // Subprofiles, not on Order.
            return null;
        }

        public virtual void AddSubprofile(SubProfileItem sub)
        {
            // Sets the back reference too, so both sides of the link stay consistent.
            Subprofiles.Add(sub);
            sub.ProfileItem = this;
        }

        #region Геттеры и сеттеры

        public virtual long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }


        /// <summary>
        /// Код компании который запросил создание профиля
        /// </summary>
        public virtual long AuthorID
        {
            get { return _authorID; }
            set { _authorID = value; }
        }

        /// <summary>
        /// Процент монетной комиссии для данного профиля. Если равно null то обычный процент.
        /// </summary>
        public virtual decimal? CoinCommissionPercent { get; set; }

        public virtual IList<SubProfileItem> Subprofiles
        {
            get { return _subprofiles; }
            set { _subprofiles = value; }
        }

        #endregion
    }
}

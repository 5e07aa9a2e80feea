/*
 * Describes a payment service provider by id, name and group, with flags for exemption from
 * commission and for hiding; instances sort by name.
 */
using System;

namespace Comissions
{
    public class Provider : IComparable
    {
        private string _serviceID;
        private string _name;
        private GroupProvider _group;

        /// <summary>
        /// DBC-180
        /// Провайдер не подлежит начислению комиссии - ID провайдера со знаком минус присылается в запросах в Bridge
        /// </summary>
        private bool _noCommission;

        public Provider()
        {
        }

        #region Геттеры и сеттеры

        public virtual string ServiceID
        {
            get { return _serviceID; }
            set { _serviceID = value; }
        }

        public virtual string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual GroupProvider Group
        {
            get { return _group; }
            set { _group = value; }
        }

        public virtual bool NoCommission
        {
            get { return _noCommission; }
            set { _noCommission = value; }
        }

        //NEW - св-во IsInvisible - DBC-526
        public virtual bool Invisible { get; set; }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by Name with culture-sensitive string comparison; a null Name on this instance
        /// throws NullReferenceException, and an object that is not a Provider, null included,
        /// compares as equal.
        /// </summary>
        public virtual int CompareTo(Object obj)
        {
            if (obj is Provider)
            {
                Provider other = (Provider)obj;

                return Name.CompareTo(other.Name);
            }
            else return 0;
        }

        #endregion
    }
}

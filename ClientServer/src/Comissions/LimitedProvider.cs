/*
 * Data holder linking a service id to a commission ProfileItem; members are virtual, the
 * constructor is public and parameterless, and nothing is checked on set.
 */
namespace Comissions
{
    public class LimitedProvider
    {
        private string _serviceID;
        private ProfileItem _profile;

        public LimitedProvider()
        {
        }

        #region Геттеры и сеттеры

        public virtual string ServiceID
        {
            get { return _serviceID; }
            set { _serviceID = value; }
        }

        public virtual ProfileItem Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        #endregion
    }
}

/*
 * Data holder pairing a service id with a commission ProfileItem; all members are virtual, the
 * constructor takes no arguments, and setters check nothing.
 */
namespace Comissions
{
    public class MinProvider
    {
        private string _serviceID;
        private ProfileItem _profile;

        public MinProvider()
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

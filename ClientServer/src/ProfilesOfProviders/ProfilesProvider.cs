/*
 * Stores one provider's profile: a service id, its MainGroup object, a name, a description, a
 * blocked flag, payment and number-length limits, a commission flag and a limited profile id.
 * Every property reads and writes its own field without validation. Limits are therefore kept
 * exactly as given, even a minimum larger than its maximum or a negative value.
 */
using System;

namespace ProfilesOfProviders
{
    public class ProfilesProvider
    {
        #region FIELDS

        private string serviceid;
        /// <summary>
        /// Holds a reference to a MainGroup object, not a numeric id, so changes to that object
        /// show here.
        /// </summary>
        private MainGroup group;
        private String name;
        private String description;
        private bool isblocked;
        
        /// <summary>
        /// The payment limits are ints, so they hold whole values only.
        /// </summary>
        private int minpaymentsumm;
        private int maxpaymentsumm;
        
        /// <summary>
        /// Nothing in this class checks any number against these length limits.
        /// </summary>
        private int minnumberlength;
        private int maxnumberlength;
        
        private bool nocomission;
        
        private long limitedprofile;
        #endregion
        #region constructors

        /// <summary>
        /// Leaves the strings and Group null, the limits 0, the flags false and LimitedProfile 0.
        /// </summary>
        public ProfilesProvider()
        {
        }

        /// <summary>
        /// Takes eleven positional arguments, including four adjacent ints: min and max payment,
        /// then min and max number length. Swapping any of them compiles and is stored without
        /// error.
        /// </summary>
        public ProfilesProvider(String in_serviceid, MainGroup in_group, String in_name, String in_description, bool in_isblocked, int in_minpaymentsumm, int in_maxpaymentsumm, int in_minnumberlength, int in_maxnumberlength, bool in_nocomission, long in_limitedprofile)
        {
            serviceid = in_serviceid;
            group = in_group;
            name = in_name;
            description = in_description;
            isblocked = in_isblocked;
            minpaymentsumm = in_minpaymentsumm;
            maxpaymentsumm = in_maxpaymentsumm;
            minnumberlength = in_minnumberlength;
            maxnumberlength = in_maxnumberlength;
            nocomission = in_nocomission;
            limitedprofile = in_limitedprofile;
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// ID of provider
        /// </summary>
        public virtual String ServiceID
        {
            get { return serviceid; }
            set { serviceid = value; }
        }

        /// <summary>
        /// Id of maingroup
        /// </summary>
        public virtual MainGroup Group
        {
            get { return group; }
            set { group = value; }
        }

        /// <summary>
        /// Name of provider (VisualName)
        /// </summary>
        public virtual String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public virtual String Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Is block this provider in terminal (entire show)
        /// </summary>
        public virtual Boolean IsBlocked
        {
            // IsBlocked is only stored; hiding a blocked provider is left to whatever reads this
            // flag.
            get { return isblocked; }
            set { isblocked = value; }
        }

        /// <summary>
        /// Minimum payment summ
        /// </summary>
        public virtual Int32 MinPaymentSumm
        {
            get { return minpaymentsumm; }
            set { minpaymentsumm = value; }
        }

        /// <summary>
        /// MAximum payment summ
        /// </summary>
        public virtual Int32 MaxPaymentSumm
        {
            get { return maxpaymentsumm; }
            set { maxpaymentsumm = value; }
        }

        /// <summary>
        /// Minimum number length
        /// </summary>
        public virtual Int32 MinNumberLength
        {
            get { return minnumberlength; }
            set { minnumberlength = value; }
        }

        /// <summary>
        /// MAximum number length
        /// </summary>
        public virtual Int32 MaxNumberLength
        {
            get { return maxnumberlength; }
            set { maxnumberlength = value; }
        }

        /// <summary>
        /// If true then uses special commission 
        /// </summary>
        public virtual Boolean NoComission
        {
            // NoComission is only stored; no commission is computed in this class.
            get { return nocomission; }
            set { nocomission = value; }
        }
        /// <summary>
        /// Id of provider or 0, dot changed
        /// </summary>
        public virtual long LimitedProfile
        {
            // LimitedProfile is a plain long, and this class gives 0 no special handling.
            get { return limitedprofile; }
            set { limitedprofile = value; }
        }

        #endregion
    }
}

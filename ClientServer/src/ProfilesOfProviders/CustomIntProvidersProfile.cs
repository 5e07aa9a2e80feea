namespace ProfilesOfProviders
{
    /// <summary>
    /// A profile of custom internet-provider
    /// </summary>
    public class CustomIntProvidersProfile
    {
        #region .ctor

        /// <summary>
        /// Members are virtual for proxy overriding.
        /// </summary>
        public CustomIntProvidersProfile()
        {			
        }

        #endregion

        #region Properties

        /// <summary>
        /// A profile of internet-provider identifier
        /// </summary>
        public virtual long ID
        {
            get;
            set;
        }
        /// <summary>
        /// A profile identifier of an agent
        /// </summary>
        public virtual long Agent
        {
            get;
            set;
        }
        /// <summary>
        /// A name of profile
        /// </summary>
        public virtual string Name
        {
            get;
            set;
        }

        #endregion
    }
}

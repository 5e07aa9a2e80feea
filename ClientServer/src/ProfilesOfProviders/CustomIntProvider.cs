namespace ProfilesOfProviders
{
    /// <summary>
    /// A custom internet-provider
    /// </summary>
    public class CustomIntProvider
    {
        #region .ctor

        /// <summary>
        /// Members are virtual for proxy overriding.
        /// </summary>
        public CustomIntProvider()
        {			
        }

        #endregion

        #region Properties

        /// <summary>
        /// A custom internet-provider identifier
        /// </summary>
        public virtual string ServiceID
        {
            get;
            set;
        }
        /// <summary>
        /// A internet-group include custom provider
        /// </summary>
        public virtual CustomIntGroup CustomGroup
	    {
            get;
            set;
	    }
        /// <summary>
        /// A visualization style of internet-provier
        /// </summary>
        public virtual IntVisualization Visual
        {
            get;
            set;
        }
        /// <summary>
        /// A priority of provider in internet-group
        /// </summary>
        public virtual int Priority
        {
            get;
            set;
        }
        /// <summary>
        /// A minimal summ of payment by custom provider
        /// </summary>
        public virtual decimal MinSumm
        {
            get;
            set;
        }
        /// <summary>
        /// A maximum summ of payment by custom provider
        /// </summary>
        public virtual decimal MaxSumm
        {
            get;
            set;
        }
        #endregion
    }
}

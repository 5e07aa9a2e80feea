using System.Collections.Generic;

namespace ProfilesOfProviders
{
    /// <summary>
    /// A custom internet-group
    /// </summary>
    public class CustomIntGroup
    {
        #region .ctor

        /// <summary>
        /// Members are virtual for proxy overriding.
        /// </summary>
        public CustomIntGroup()
        {			
        }

        #endregion

        #region Properties

        /// <summary>
        /// A custom internet-group identifier
        /// </summary>
        public virtual long ID
        {
            get;
            set;
        }
        /// <summary>
        /// A main type  of custom internet-group
        /// </summary>
        public virtual CustomIntGroup Parent
        {
            get;
            set;
        }
        /// <summary>
        /// A visualization style of internet-group
        /// </summary>
        public virtual IntVisualization Visual
        {
            get;
            set;
        }
        /// <summary>
        /// A priority of internet-group in list
        /// </summary>
        public virtual int Priority
        {
            get;
            set;
        }
        /// <summary>
        /// A profile of internet-group
        /// </summary>
        public virtual CustomIntProvidersProfile Profile
        {
            get;
            set;
        }
        /// <summary>
        /// List of internet-providers in custom internet-group
        /// </summary>
        public virtual IList<CustomIntProvider> Providers
        {
            get;
            set;
        }

        #endregion
    }
}

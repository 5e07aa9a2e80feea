namespace ProfilesOfProviders
{
	/// <summary>
	/// An internet-provider
	/// </summary>
    public class IntProvider
	{
		/// <summary>
		/// Members are virtual so they can be overridden by proxies.
		/// </summary>
		public IntProvider()
		{			
		}

		/// <summary>
		/// An internet-provider identifier
		/// </summary>
		public virtual string ServiceID
		{
			get;
			set;
		}
		/// <summary>
		/// A internet-group include provider
		/// </summary>
		public virtual IntGroup Group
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
		/// A type of keyboard in Terminal
		/// </summary>
		public virtual int Keyboard
		{
			get;
			set;
		}
		/// <summary>
		/// A type of pre-payment online check 
		/// </summary>
		public virtual int OnLineCheckNumber
		{
			get;
			set;
		}
		/// <summary>
		/// A text displaying on informational banner above fields iput beginning from 270*12 point 
		/// </summary>
		public virtual string BottomText
		{
			get;
			set;
		}
		/// <summary>
		/// A text displaying on informational banner above fields iput beginning from 672*12 point
		/// </summary>
		public virtual string TopText
		{
			get;
			set;
		}
		/// <summary>
		/// A prefix number string at input of fileds for Mobile Phone. 
		/// Length of string must be 6 simbols. If number is not used then use "nnnnnn" string 
		/// instead of prefix
		/// </summary>
		public virtual string PrefixNumber
		{
			get;
			set;
		}
		/// <summary>
		/// The provider's block identifier. If TRUE then the provider will be hidden in Information 
		/// system.
		/// </summary>
		public virtual bool IsBlocked
		{
			get;
			set;
		}
	}
}

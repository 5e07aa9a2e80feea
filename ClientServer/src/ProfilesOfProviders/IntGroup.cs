using System.Collections.Generic;

namespace ProfilesOfProviders
{
	/// <summary>
	/// An internet-group
	/// </summary>
    public class IntGroup
	{
		/// <summary>
		/// Members are virtual so a proxy-generating mapper can override them.
		/// </summary>
		public IntGroup()
		{			
		}


		/// <summary>
		/// An internet-group identifier
		/// </summary>
		public virtual int GroupID
		{
			get;
			set;
		}
		/// <summary>
		/// A main type  of internet-group
		/// </summary>
		public virtual IntGroup Parent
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
		/// A technical comments
		/// </summary>
		public virtual string Notes
		{
			get;
			set;
		}
		/// <summary>
		/// List of internet-providers in internet-group
		/// </summary>
		public virtual IList<IntProvider> Providers
		{
			get;
			set;
		}
	}
}

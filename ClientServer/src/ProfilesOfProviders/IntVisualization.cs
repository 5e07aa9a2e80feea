namespace ProfilesOfProviders
{
	/// <summary>
	/// A visual themes. Themes are a hash-pictures.
	/// </summary>
    public class IntVisualization
	{
		/// <summary>
		/// The themes are strings that name pictures, not image data.
		/// </summary>
		public IntVisualization()
		{			
		}

		/// <summary>
		/// An internet-visualization identifier
		/// </summary>
		public virtual long ID
		{
			get;
			set;
		}
		/// <summary>
		/// A name of internet-visualization for a representation in Administration system
		/// </summary>
		public virtual string Label
		{
			get;
			set;
		}
		/// <summary>
		/// A hash-picture for an internet-provider in tiled branch
		/// </summary>
		public virtual string Theme1
		{
			get;
			set;
		}
		/// <summary>
		/// A hash-picture for an internet-provider in horizontal branch
		/// </summary>
		public virtual string Theme2
		{
			get;
			set;
		}
		/// <summary>
		/// A hash-picture for an internet-provider in expand branch
		/// </summary>
		public virtual string Theme3
		{
			get;
			set;
		}
		/// <summary>
		/// A hash-picture for an internet-provider in expand branch on July month
		/// </summary>
		public virtual string Theme4
		{
			get;
			set;
		}
		/// <summary>
		/// A hash-picture for an internet-provider in expand branch  on December month
		/// </summary>
		public virtual string Theme5
		{
			get;
			set;
		}
		/// <summary>
		/// A internet-visualization comments
		/// </summary>
		public virtual string Description
		{
			get;
			set;
		}
	}
}

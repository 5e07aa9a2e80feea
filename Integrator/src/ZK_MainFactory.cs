/*
 * Hands out ZK_Main pages, building a new one on every call unless newObject is false and a cached
 * instance already exists.
 */
using pelranix;

namespace Integrator
{
	public static class ZK_MainFactory
	{
		private static ZK_Main Page { get; set; }


		public static ZK_Main GetInstance(App app, bool newObject = true)
		{
			if (Page == null || newObject)
			{
				Page = new ZK_Main(app);
			}

			return Page;
		}
	}
}

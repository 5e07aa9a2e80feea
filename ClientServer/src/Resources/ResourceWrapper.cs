/*
 * Reads a named entry from an assembly's .g resource set and returns its bytes, or null on any
 * failure.
 */
namespace Resources
{
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Resources;

    public static class ResourceWrapper
    {
        public static byte[] GetResource(string rName)
        {
            // GetExecutingAssembly returns the assembly that holds this class, not the caller's.
            return GetResource(rName, Assembly.GetExecutingAssembly());
        }

        public static byte[] GetResource(string rName, Assembly assembly)
        {
            try
            {
                byte[] resource;
                string resName = assembly.GetName().Name + ".g";
                ResourceManager manager = new ResourceManager(resName, assembly);
                // With tryParents set, a parent culture's resource set is used when the current
                // culture has none.
                using (ResourceSet set = manager.GetResourceSet(CultureInfo.CurrentCulture, true, true))
                {
                    // The lookup ignores case. A missing entry, or one not stored as a stream,
                    // throws, and the catch returns null.
                    UnmanagedMemoryStream xx = (UnmanagedMemoryStream)set.GetObject(rName, true);
                    resource = new byte[xx.Length];
                    xx.Read(resource, 0, (int)xx.Length);
                }
                return resource;
            }
            catch
            {
                return null;
            }
        }
    }
}

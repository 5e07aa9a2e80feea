/*
 * Accepts a zip archive only if it can be read and has no entry ending in .exe or .dll.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace ClientServer
{
    public class ZipChecker
    {
        public static bool Check(Stream zipStream)
        {
            string ext = string.Empty;
            try
            {
                using (ZipFile zip = ZipFile.Read(zipStream))
                {
                    foreach (ZipEntry z in zip)
                    {
                        // The extension is the lowercased text after the last dot, so "Lib.DLL" is
                        // rejected. A name with no dot is compared as a whole.
                        ext = z.FileName.Substring(z.FileName.LastIndexOf(".")+1).ToLowerInvariant();
                        if (ext == "exe" || ext == "dll")
                        {
                            return false;
                        }
                    }
                }
            }
            catch
            {
                // A stream that cannot be read as a zip archive is also rejected.
                return false;
            }

            return true;
        }    
    }
}

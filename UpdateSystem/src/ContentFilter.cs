using System;
using System.Collections.Generic;
using System.IO;

namespace UpdateSystem
{
    /// <summary>
    /// Убирает из списка обновления картинки папки Content.
    /// </summary>
    public static class ContentFilter
    {
        private static readonly string[] PictureExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".ico" };

        public static List<File> DeleteContentFiles(List<File> files)
        {
            return files.FindAll(f => !(f.Name.Replace('\\', '/').StartsWith("Content/", StringComparison.OrdinalIgnoreCase)
                && Array.IndexOf(PictureExtensions, Path.GetExtension(f.Name).ToLowerInvariant()) >= 0));
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace UI
{
    /// <summary>
    /// Загружает картинку клавиши с диска один раз на путь и дальше отдаёт тот же замороженный BitmapImage.
    /// </summary>
    public static class BitmapCacher
    {
        static readonly Dictionary<string, BitmapImage> cache = new Dictionary<string, BitmapImage>(StringComparer.OrdinalIgnoreCase);

        public static BitmapImage GetImage(string path)
        {
            lock (cache)
            {
                BitmapImage image;
                if (!cache.TryGetValue(path, out image))
                {
                    image = new BitmapImage();
                    image.BeginInit();
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                    image.EndInit();
                    image.Freeze();
                    cache[path] = image;
                }
                return image;
            }
        }
    }
}

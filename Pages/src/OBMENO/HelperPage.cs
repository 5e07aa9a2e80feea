/*
 * Loads bitmaps from the Content/Regional folder under the current working directory into image
 * controls, with a variant that discards any load error.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Pages.OBMENO
{
    public static class HelperPage
    {
        public static readonly string PATH = Environment.CurrentDirectory + "/Content/Regional/";

        public static void LoadImageSafety(Image image, string fileName)
        {
            try
            {
                LoadImage(image, fileName);
            }
            catch
            {

            }
        }

        public static void LoadImage(Image image, string fileName)
        {
            // PATH already ends in a slash, so fileName is appended directly: "a.png" becomes
            // "<working directory>/Content/Regional/a.png".
            image.Source = new BitmapImage(new Uri(PATH + fileName));
        }
    }
}

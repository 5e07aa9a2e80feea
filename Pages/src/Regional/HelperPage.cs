/*
 * Loads bitmaps from the Content/Regional folder under the current working directory into image
 * controls, with a variant that discards any load error.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Pages.Regional
{
    public static class HelperPage
    {
        public static readonly string PATH = Environment.CurrentDirectory + "/Content/Regional/";

        /// <summary>
        /// Every exception is swallowed; one thrown before the assignment leaves the image showing
        /// its earlier source.
        /// </summary>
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
            image.Source = new BitmapImage(new Uri(PATH + fileName));
        }
    }
}

/*
 * Builds paths under Content\Tenge in the working directory and loads bitmaps from there into
 * image controls, optionally discarding load errors.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Pages.Tenge
{
    public static class HelperPage
    {
        public static readonly string PATH = Environment.CurrentDirectory + "\\Content\\Tenge\\";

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

        public static string GetFileName(string fName)
        {
            // Only the last path segment is kept, so "C:\x\coin.png" becomes PATH + "coin.png".
            return Path.Combine(PATH, Path.GetFileName(fName));
        }


        public static void LoadImage(Image image, string fileName)
        {
            // Path.Combine returns fileName unchanged when it is rooted, so an absolute fileName
            // bypasses PATH.
            image.Source = new BitmapImage(new Uri(Path.Combine(PATH, fileName)));
        }
    }
}

/*
 * Sets a WPF page's background to an image file under Content/Banner/FairPlay in the process's
 * current working directory.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pages.Banner.FairPlay.Helpers
{
    internal static class FPBackGroundLoader
    {
        internal static void SetBGImage(Page page, string imageName)
        {
            // Any exception, such as a missing file, is swallowed and the page keeps its previous
            // background.
            try
            {
                page.Background = new ImageBrush(new BitmapImage(new Uri(Environment.CurrentDirectory + "/Content/Banner/FairPlay/" + imageName)));
            }
            catch
            {
            }
        }
    }
}

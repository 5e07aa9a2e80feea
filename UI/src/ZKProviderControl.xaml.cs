/*
 * Sets up a clickable provider tile: the caller's mouse-down handler and tag go on the main
 * border, and the tile shows an image from a file path, or the text label when that file is
 * missing or loading it throws.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace UI
{
    /// <summary>
    /// Interaction logic for ZKProviderControl.xaml
    /// </summary>
    public partial class ZKProviderControl : UserControl
    {
        public void SetParameters(string FileName, string label, MouseButtonEventHandler providerClick, Object Tag)
        {
            try
            {
                // Handlers accumulate with +=, so each call adds another subscription.
                MainBorder.MouseDown += providerClick;
                MainBorder.Tag = Tag;

                if (File.Exists(FileName))
                {
                    providerImage.Source = new BitmapImage(new Uri(FileName));
                }
                else
                {
                    providerTitle.Text = label;
                }
            }
            catch
            {
                // Any exception, such as a path that Uri rejects, falls back to showing the label.
                providerTitle.Text = label;
            }
        }
        public ZKProviderControl()
        {
            InitializeComponent();
        }
    }
}

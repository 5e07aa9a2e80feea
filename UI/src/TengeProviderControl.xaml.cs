/*
 * Shows a provider as an image loaded from a file or, failing that, as a text label. It hooks a
 * caller-supplied mouse handler and tag onto the main border, so a shared handler can tell which
 * provider was clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
namespace UI
{
    /// <summary>
    /// Interaction logic for TengeProviderControl.xaml
    /// </summary>
    public partial class TengeProviderControl : UserControl
    {
        public TengeProviderControl()
        {
            InitializeComponent();
        }

        //自定义方法
        #region "public void SetParameters(...)"
        /// <summary>
        /// 设置各个项的值
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="label"></param>
        public void SetParameters(string FileName, string label,MouseButtonEventHandler providerClick,object Tag)
        {
            try
            {
                // The handler is added, not replaced, so calling this twice makes one click fire
                // it twice.
                MainBorder.MouseDown += providerClick;
                MainBorder.Tag = Tag;
                if (File.Exists(FileName))
                {
                    // A relative path makes the Uri constructor throw, so the catch shows the
                    // label instead of the image.
                    providerImage.Source = new BitmapImage(new Uri(FileName));
                }
                else
                {
                    providerTitle.Text = label;
                }
            }
            catch
            {
                providerTitle.Text = label;
            }
        }
        #endregion
    }
}

/*
 * A window hosting one page in a frame, with IsOpen true from construction until the Closed
 * handler runs. PreviewKeyDown marks Back and BrowserBack as handled before they reach the frame.
 * The Closing handler lets the hosted page veto closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinClient.Properties;
using System.Windows.Media.Animation;
using pelranix;

namespace WinClient.UI.Update
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow(Page page)
        {
            InitializeComponent();

            mainFrame.Navigate(page);
            IsOpen = true;
        }

        public bool IsOpen { get; set; }

        private void UpdateWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.BrowserBack) || (e.Key == Key.Back))
            {
                e.Handled = true;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        /// <summary>
        /// Only content that implements ICancelPage can stop the close, by returning true from
        /// IsCancelClose; any other content lets the window close.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ICancelPage page = mainFrame.Content as ICancelPage;
            if (page != null)
            {
                e.Cancel = page.IsCancelClose;
            }
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace windows
{
    /// <summary>
    /// Сообщение, которое закрывается само через заданное время
    /// </summary>
    public static class AutoClosingMessageBox
    {
        public static void Show(string text, string caption, int timeout)
        {
            Window window = new Window
            {
                Title = caption,
                Content = new TextBlock { Text = text, Margin = new Thickness(20), TextWrapping = TextWrapping.Wrap, MaxWidth = 600 },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Topmost = true
            };
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeout) };
            timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
            timer.Start();
            window.ShowDialog();
        }
    }
}

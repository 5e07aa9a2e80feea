/*
 * Window that shows a fixed out-of-service message and uses a static flag to track whether an
 * instance is on screen. Loaded sets the flag and Closed clears it. While the flag is set, a new
 * instance skips InitializeComponent.
 */
using System;
using System.Windows;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для NotWorkWindow2.xaml
    /// </summary>
    public partial class NotWorkWindow2 : Window
    {
        static bool isnwwshow = false;

        public NotWorkWindow2()
        {
            if (isnwwshow)
                return;
            InitializeComponent();
            InfoText.Text = "Извините, автомат временно не принимает платежи.";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            isnwwshow = true;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            isnwwshow = false;
        }
    }
}

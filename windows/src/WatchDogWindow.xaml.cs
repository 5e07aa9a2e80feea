/*
 * Edits the client's watchdog flag. The checkbox is filled from the settings when the window
 * opens, OK writes it back, and Close leaves the settings unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using ClientServer;

namespace windows
{
    /// <summary>
    /// Interaction logic for WatchDogWindow.xaml
    /// </summary>
    public partial class WatchDogWindow : Window
    {
        private ClientSettings cs { get; set; }
        public WatchDogWindow(ClientSettings cs)
        {
            InitializeComponent();
            WatchDogCB.IsChecked = cs.WatchDog;
            this.cs = cs;
        }

        private void ButttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a nullable bool, so an indeterminate checkbox makes the cast throw.
                // The exception is logged, and finally still closes the window.
                cs.WatchDog = (bool)WatchDogCB.IsChecked;
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("Не удалось сохранить установку для сторожевого таймера");
                Logs.AddToExceptionLog(ex);
            }
            finally
            {
                Close();
            }
        }
    } 
} 

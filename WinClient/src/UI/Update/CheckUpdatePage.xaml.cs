/*
 * Checks for a new Win Client version on a background thread that the constructor starts. Results
 * are sent to the UI thread through Dispatcher.Invoke, and the next button is enabled only when a
 * new version is found. Next opens UpdatePage and passes on WindowHost; cancel aborts the thread
 * and closes WindowHost, so the caller must set it first.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using WinClient.Core.Update;
using System.Windows;

namespace WinClient.UI.Update
{
    /// <summary>
    /// Interaction logic for CheckUpdatePage.xaml
    /// </summary>
    public partial class CheckUpdatePage : Page
    {
        private Thread checkUpdateThread;

        public CheckUpdatePage()
        {
            InitializeComponent();
            checkText.Text = "Проверка обновлений...";
            loadingSpinner.Visibility = Visibility.Visible;

            // A background thread does not keep the process alive if the window closes while the
            // check is still running.
            checkUpdateThread = new Thread(CheckUpdate) { IsBackground = true };
            checkUpdateThread.Start();
        }

        /// <summary>
        /// Set by the caller. cancelClick closes this window, and nextClick passes it on to
        /// UpdatePage.
        /// </summary>
        public Window WindowHost { get; set; }

        void CheckUpdate()
        {
            try
            {
                Updater updater = new Updater(App.CurrentCountry);
                bool isNewVersion;
                // The inner catch shows a failure message, and the finally block hides the spinner
                // whatever the outcome. The outer catch swallows anything else, such as errors
                // from building the Updater or from Invoke itself.
                try
                {
                    isNewVersion = updater.CheckNewVersion();
                    if (isNewVersion)
                    {
                        // The controls belong to the UI thread. Invoke is synchronous, so the
                        // worker thread waits until the text and button are updated.
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                checkText.Text = "Доступна новая версия Win Client";
                                nextBtn.IsEnabled = true;
                            }));
                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                checkText.Text = "Программа не нуждается в обновлении";
                            }));
                    }
                }
                catch
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            checkText.Text = "Не удалось выполнить проверку обновлений";
                        }));

                }

                finally
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        loadingSpinner.Visibility = Visibility.Hidden;
                    }));
                }

            }
            catch { }

        }


        private void nextClick(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdatePage p = new UpdatePage();
            p.WindowHost = this.WindowHost;
            this.NavigationService.Navigate(p);
        }

        private void cancelClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Any exception from Abort is ignored, so the host window always closes.
                checkUpdateThread.Abort();
            }
            catch { }
            WindowHost.Close();
        }

    }
}

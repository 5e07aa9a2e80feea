/*
 * Runs an update on a background thread started from the constructor, showing its progress in a
 * progress bar and status text, then navigates to a success page or an error page. Every UI change
 * from the worker thread goes through Dispatcher.Invoke. A shared isCanceled flag, set by the
 * Cancel button or by a confirmed close, suppresses the failure page and makes Page_Unloaded ask
 * the updater to stop, waiting up to two seconds before aborting the thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using WinClient.Core.Update;
using ClientServer;

namespace WinClient.UI.Update
{
    /// <summary>
    /// Interaction logic for UpdatePage.xaml.
    /// </summary>
    public partial class UpdatePage : Page, ICancelPage
    {
        public UpdatePage()
        {
            InitializeComponent();

            updateThread = new Thread(new ThreadStart(Update));
            // A background thread does not keep the process running once the window has closed.
            updateThread.IsBackground = true;
            updateThread.Start();
        }

        private void Update()
        {
            bool isUpdated;
            try
            {
                updater = new Updater(Country.Russia);
                // SetStatus is passed as the progress callback; a true result with isUpdated false
                // means nothing needed updating, and a false result shows the failure page only
                // when the user has not cancelled.
                if (updater.Update(out isUpdated, SetStatus))
                {
                    if (isUpdated)
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                             new Action(delegate()
                                            {
                                                var page = new SuccessfulUpdatePage();
                                                page.WindowHost = WindowHost;
                                                NavigationService.Navigate(page);
                                            }));
                    else
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                             new Action(delegate()
                             {
                                 var page = new ErrorUpdatePage("Программа не нуждается в обновлении");
                                 page.WindowHost = WindowHost;
                                 NavigationService.Navigate(page);
                             }));
                }
                else if (!isCanceled)
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(delegate()
                        {
                            var page = new ErrorUpdatePage("Не удалось выполнить обновление. Попробуйте позднее.");
                            page.WindowHost = WindowHost;
                            NavigationService.Navigate(page);
                        }));
            }
            catch { }
        }

        private void SetStatus(double percent, string status)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(delegate
                {
                    // The reported value is scaled by 100, so 0.42 is shown as 42.
                    progressBar.Value = percent * 100;
                    statusTB.Text = status;
                }));
        }

        private Thread updateThread;
        private Updater updater;

        public Window WindowHost { get; set; }

        private void CancelUpdate()
        {
            try
            {
                ManualResetEvent @event = new ManualResetEvent(false);
                updater.Cancel(@event);
                // WaitOne returns false if the updater has not signalled the event within 2000 ms,
                // and only then is the thread aborted.
                if (!@event.WaitOne(2000))
                {
                    try
                    {
                        updateThread.Abort();
                    }
                    catch { }
                }
            }
            catch { }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close so that Page_Unloaded, raised as the window closes,
            // sees it and cancels the update.
            isCanceled = true;
            WindowHost.Close();
        }

        #region ICancelPage Members

        public bool IsCancelClose
        {
            get 
            { 
                // Answering Yes marks the update as cancelled and returns false; answering No
                // returns true.
                if (MessageBox.Show("Отменить обновление?", "Предупреждение", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    isCanceled = true;
                    return false;
                }
                return true;
            }
        }

        #endregion
        private bool isCanceled = false;
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Navigating to a result page also unloads this page, but the flag is still false
            // then, so no cancel is sent.
            if (isCanceled)
                CancelUpdate();
        }

    }
}

/*
 * Shows the "top" providers as 70×70 images with tooltips, taken from a TOP provider base. The
 * constructor gets the data layer manager and the base from their factories and subscribes to the
 * base's onChangeBase. Each time that event fires, the list is rebuilt on the UI thread from
 * GetTopProviders. Each image keeps its menu item in Tag. Releasing the left mouse button opens
 * that provider's payment page in one PaymentHostWindow that is reused. The context menu removes
 * the provider from the base, and the list follows when the base raises its change event. The
 * constructor does not fill the list, so it stays empty until UpdateWindow is called or the event
 * fires.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;
using WinClient.DataLayer;
using System.Threading;
using WinClient.Helpers;
using WinClient.UI.PaymentWindows;

namespace WinClient.UI
{
    /// <summary>
    /// Логика взаимодействия для TOPProvidersWindow.xaml
    /// </summary>
    public partial class TOPProvidersWindow
    {
        /// <summary>
        /// One payment host window reused across clicks; it is created again only when it is null
        /// or has been closed.
        /// </summary>
        private PaymentHostWindow paymentWindow;
        /// <summary>
        /// Cleared in Window_Closed; nothing in this class sets it to true.
        /// </summary>
        public bool IsOpen { get; set; }
        IUIDataLayerManager UIDataLayerManager { get; set; }
        ITOPProviderBase TPBase { get; set; }
        /// <summary>
        /// Stays IntPtr.Zero until Window_Loaded runs, so Handle returns zero before the window is
        /// loaded.
        /// </summary>
        private IntPtr hWnd = IntPtr.Zero;
        // конструктор класса окна
        public TOPProvidersWindow(double top,double left)
        {
            InitializeComponent();
            UIDataLayerManager = UIDataLayerManagerFactory.GetInstance();
            // Sets the theme on whatever manager instance the factory returned.
            UIDataLayerManager.CurrentTheme = Theme.Style2;
            TPBase = TOPProviderBaseFactory.GetInstance();
            TPBase.onChangeBase += TPBase_onChangeBase;
            this.Left = left;
            this.Top = top;
        }

        public void UpdateWindow(List<long> list)
        {
            try
            {
                // Each call clears the list and rebuilds it in full; a null or empty list leaves
                // it empty.
                topProvidersListView.Items.Clear();
                if (list != null && list.Count != 0)
                {
                    foreach (long id in list)
                    {
                        // Each item has its own try, so an id whose lookup or image load throws is
                        // skipped and the rest are still shown.
                        try
                        {
                            pelranix.MenuItem item = UIDataLayerManager.GetItemById(id);
                            Image image = new Image();
                            image.Width = 70;
                            image.Height = 70;
                            // new Uri needs an absolute URI string; a relative or empty Image
                            // value throws and the item is skipped.
                            image.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(item.Image));
                            image.ToolTip = item.Label;
                            // The handlers cast this Tag to ProviderItem, so only items whose menu
                            // item is a ProviderItem respond to clicks or removal.
                            image.Tag = item;
                            //контекстное меню
                            ContextMenu menu = new ContextMenu();
                            System.Windows.Controls.MenuItem mi = new System.Windows.Controls.MenuItem();
                            mi.Header = "Удалить из ТОП";
                            mi.Click += mi_Click;
                            menu.Items.Add(mi);
                            image.ContextMenu = menu;
                            // The handler runs on mouse-up and reads the list's SelectedItem
                            // instead of sender, so it acts on whatever image the list has
                            // selected at that moment.
                            image.MouseUp += image_MouseDown;
                            topProvidersListView.Items.Add(image);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch { }
        }

        private void image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                {
                    if (topProvidersListView.SelectedItem != null)
                    {
                        var element = topProvidersListView.SelectedItem as Image;
                        if (element != null)
                        {
                            var provider = element.Tag as ProviderItem;
                            if (provider != null)
                            {
                                // A null page means there is no payment page for this provider,
                                // and the user gets the "not available" message instead.
                                var paymentPage = PaymentWindowFactory.GetPage(provider, PageType.Pay, null);
                                if (paymentPage != null)
                                    Dispatcher.BeginInvoke(
                                        (ThreadStart) (() =>
                                                              {
                                                                  // A new host window is created only when there is
                                                                  // none or the previous one has closed; otherwise the
                                                                  // open window switches to the new page.
                                                                  if (paymentWindow == null || paymentWindow.IsClosed)
                                                                  {
                                                                      paymentWindow =
                                                                          new PaymentHostWindow(paymentPage);
                                                                      // The page gets a reference back to the window
                                                                      // hosting it, in both branches.
                                                                      paymentPage.HostWindow = paymentWindow;
                                                                      paymentWindow.Show();
                                                                  }
                                                                  else
                                                                  {
                                                                      paymentWindow.SetPage(paymentPage);
                                                                      paymentPage.HostWindow = paymentWindow;
                                                                  }
                                                              }));
                                else
                                    MessageBox.Show("Извините! Данный провайдер еще недоступен в этой версии программы!");
                            }
                        }
                    }
                }
            }
            catch { }
        }

        private void mi_Click(object sender, RoutedEventArgs e)
        {
            if (topProvidersListView.SelectedItem != null)
            {
                var element = topProvidersListView.SelectedItem as Image;
                if (element != null)
                {
                    var provider = element.Tag as ProviderItem;
                    if (provider != null)
                    {
                        // The list is not edited here; it changes only when TPBase raises
                        // onChangeBase and the list is rebuilt.
                        TPBase.Remove(provider.VisualizationID);
                    }
                }
            }
        }

        private void TPBase_onChangeBase(object sender, EventArgs e)
        {
            // The event may be raised off the UI thread; Invoke runs the rebuild on the window's
            // dispatcher and blocks the raiser until it finishes.
            this.Dispatcher.Invoke((ThreadStart)(() => { UpdateWindow(TPBase.GetTopProviders()); }));
        }

        // сбрасывает флаг открытия окна
        private void Window_Closed(object sender, EventArgs e)
        {
            IsOpen = false;
        }

        //перемещение окна
        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        // Закрывает окно
        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public IntPtr Handle
        {
            get { return hWnd; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The native handle exists only once the window is loaded, which is why it is read
            // here and not in the constructor.
            hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional.RegionalSber
{
    /// <summary>
    /// Каталог темы Tenge с разделами (Tenge_Main)
    /// </summary>
    public partial class Main : Page, IProviderPage, IIndexPage, ITimerVisualizePage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public Main()
        {
            InitializeComponent();
        }

        public event Action<UI.ControlButton> onControlButtonClick;

        private void RaiseControlButton(UI.ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        public void SetCallCenterPhone(string phone)
        {
            phoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            dealerText.Text = name;
        }

        public void VisualizeWeather(bool show)
        {
            if (show)
            {
                weatherPanel.Visibility = Visibility.Visible;
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.Tenge, weatherPanel);
            }
            else
            {
                WeatherHelper.HideWeather(weatherPanel);
                weatherPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void mobileButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_Mobile());
        }

        private void internetButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_Internet());
        }

        private void zkxButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_Zkx());
        }

        private void advertismentLeftButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_AdvertismentLeft());
        }

        private void advertismentRightButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_AdvertismentRight());
        }

        private void newServiceButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_NewService());
        }

        private void kuponButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_Kupon());
        }

        private void findButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_FindProvider());
        }

        private void checkDuplicateButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_CheckDuplicate());
        }

        private void offerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.TengeControlButton_Offer());
        }

        private List<pelranix.MenuItem> groupItems = new List<pelranix.MenuItem>();
        private List<pelranix.MenuItem> providerItems = new List<pelranix.MenuItem>();

        public event Action<pelranix.MenuItem> onSelectItem;

        public void SetProviders(List<pelranix.MenuItem> providers)
        {
            providerItems = providers ?? new List<pelranix.MenuItem>();
            ShowItems();
        }

        public void SetGroups(List<pelranix.MenuItem> groups)
        {
            groupItems = groups ?? new List<pelranix.MenuItem>();
            ShowItems();
        }

        /// <summary>Сначала группы, за ними получатели</summary>
        private void ShowItems()
        {
            var items = new List<pelranix.MenuItem>(groupItems);
            items.AddRange(providerItems);
            itemsList.ItemsSource = items;
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            var item = ((FrameworkElement)sender).DataContext as pelranix.MenuItem;
            var handler = onSelectItem;
            if (item != null && handler != null)
                handler(item);
        }
    }
}

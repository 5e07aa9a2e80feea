using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Каталог услуг (Regional_Main)
    /// </summary>
    public partial class Main : Page, INavigationPage, IProviderPage, IDisposable
    {
        public Main()
        {
            InitializeComponent();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void duplicateButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_PrintCheckDuplicate());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Menu());
        }

        private void findButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_FindProvider());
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

        private Action<global::Pages.Banner.BannerType> _onBannerButtonPresses;

        /// <summary>Кнопки баннеров видны, когда на событие подписались</summary>
        public event Action<global::Pages.Banner.BannerType> onBannerButtonPresses
        {
            add
            {
                _onBannerButtonPresses += value;
                bannerMobileSNGButton.Visibility = Visibility.Visible;
                bannerBukmekerButton.Visibility = Visibility.Visible;
            }
            remove { _onBannerButtonPresses -= value; }
        }

        private void RaiseBanner(global::Pages.Banner.BannerType banner)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(banner);
        }

        private void bannerMobileSNGButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.MobileSNG);
        }

        private void bannerBukmekerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Bukmeker);
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопка события видна, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                promoButton.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void promoButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPromoButtonPresses;
            if (handler != null)
                handler(1);
        }

        public void Dispose()
        {
            itemsList.ItemsSource = null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Главное меню: группы и провайдеры
    /// </summary>
    public partial class Main : Page, INavigationPage, IProviderPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public Main()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Main);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public event Action<pelranix.MenuItem> onSelectItem;

        public void SetProviders(List<pelranix.MenuItem> providers)
        {
            FillItems(itemsPanel, providers);
        }

        public void SetGroups(List<pelranix.MenuItem> groups)
        {
            FillItems(groupsPanel, groups);
        }

        private void FillItems(Panel panel, List<pelranix.MenuItem> items)
        {
            panel.Children.Clear();
            if (items == null)
                return;
            foreach (var item in items)
            {
                var button = new Button { Content = item.Label, Tag = item, FontSize = 24, Margin = new Thickness(8), Padding = new Thickness(16, 8, 16, 8) };
                button.Click += item_Click;
                panel.Children.Add(button);
            }
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectItem;
            if (handler != null)
                handler((pelranix.MenuItem)((Button)sender).Tag);
        }

        private Action<global::Pages.Banner.BannerType> _onBannerButtonPresses;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action<global::Pages.Banner.BannerType> onBannerButtonPresses
        {
            add
            {
                _onBannerButtonPresses += value;
                button0.Visibility = Visibility.Visible;
                button1.Visibility = Visibility.Visible;
            }
            remove { _onBannerButtonPresses -= value; }
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                button2.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.MobileSNG);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.FavoritBookmaker);
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPromoButtonPresses;
            if (handler != null)
                handler(1);
        }
    }
}

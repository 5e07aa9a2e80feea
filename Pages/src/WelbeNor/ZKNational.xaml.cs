using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.WelbeNor
{
    /// <summary>
    /// Национальные получатели ZK (ZK_National): кнопки групп и список
    /// </summary>
    public partial class ZKNational : Page, INavigationPage, IIndexPage, IProviderPage
    {
        public ZKNational()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Pages);
            NavigationPanel.onNavigationButtonClick += NavigationPanel_onNavigationButtonClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationPanel_onNavigationButtonClick(NavigationButton button)
        {
            OnNavigation(button);
        }

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        /// <summary>Показывать ли погоду: эта тема её не рисует, признак хранится</summary>
        public bool WeatherVisible { get; private set; }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            DealerText.Text = name ?? string.Empty;
        }

        public void VisualizeWeather(bool show)
        {
            WeatherVisible = show;
        }

        private void LeftGroupButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new DEControlButton_LeftGroup());
        }

        private void RightGroupButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new DEControlButton_RightGroup());
        }

        public event Action<ControlButton> onControlButtonClick;

        private void RaiseControlButton(ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        private List<MenuItem> groupItems = new List<MenuItem>();
        private List<MenuItem> providerItems = new List<MenuItem>();

        public event Action<MenuItem> onSelectItem;

        public void SetProviders(List<MenuItem> providers)
        {
            providerItems = providers ?? new List<MenuItem>();
            ShowItems();
        }

        public void SetGroups(List<MenuItem> groups)
        {
            groupItems = groups ?? new List<MenuItem>();
            ShowItems();
        }

        private void ShowItems()
        {
            var items = new List<MenuItem>(groupItems);
            items.AddRange(providerItems);
            ItemsList.ItemsSource = items;
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            SelectItem(((FrameworkElement)sender).DataContext as MenuItem);
        }

        private void SelectItem(MenuItem item)
        {
            var handler = onSelectItem;
            if (item != null && handler != null)
                handler(item);
        }

        private void ShowNext(bool show)
        {
            NavigationPanel.RightButtonVisibility = show ? Visibility.Visible : Visibility.Hidden;
        }
    }
}

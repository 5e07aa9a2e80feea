using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Theme1
{
    /// <summary>
    /// Список групп и получателей (NorteRia_Pages, NorteRia_Pages2, NorteRia_HandleMobileProviderChoise)
    /// </summary>
    public partial class Pages : Page, INavigationPage, IProviderPage
    {
        public Pages()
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

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Menu());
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

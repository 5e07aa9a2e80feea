using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Plat
{
    /// <summary>
    /// Поиск получателя по названию (Plat_PagesFindProvider)
    /// </summary>
    public partial class PagesFindProvider : Page, INavigationPage, IFindProviderPage
    {
        public PagesFindProvider()
        {
            InitializeComponent();
            keyboard.KeyboardClick += keyboard_onKeyboardClick;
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
            RaiseNavigation(new UI.PlatNavigationButton_Menu());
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

        private string filter = string.Empty;

        /// <summary>Строка поиска изменилась: состояние отвечает списком получателей</summary>
        public event Action<string> onFilterChanged;

        private void keyboard_onKeyboardClick(string key)
        {
            if (key == "enter")
                return;
            filter += key;
            ChangeFilter();
        }

        private void eraseButton_Click(object sender, RoutedEventArgs e)
        {
            if (filter.Length > 0)
                filter = filter.Substring(0, filter.Length - 1);
            ChangeFilter();
        }

        private void ChangeFilter()
        {
            filterText.Text = filter;
            var handler = onFilterChanged;
            if (handler != null)
                handler(filter);
        }
    }
}

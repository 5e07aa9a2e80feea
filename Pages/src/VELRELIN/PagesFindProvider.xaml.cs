using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Поиск провайдера по названию
    /// </summary>
    public partial class PagesFindProvider : Page, INavigationPage, IFindProviderPage
    {
        public PagesFindProvider()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Pages);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            letters.KeyboardClick += letters_KeyboardClick;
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

        private string filter = string.Empty;

        public event Action<string> onFilterChanged;

        private void letters_KeyboardClick(string key)
        {
            if (key == "enter")
                return;
            ChangeFilter(filter + key);
        }

        private void eraseButton_Click(object sender, RoutedEventArgs e)
        {
            if (filter.Length > 0)
                ChangeFilter(filter.Substring(0, filter.Length - 1));
        }

        private void ChangeFilter(string value)
        {
            filter = value;
            numberText.Text = filter;
            var handler = onFilterChanged;
            if (handler != null)
                handler(filter);
        }
    }
}

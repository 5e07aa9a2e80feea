using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VelrelinTariffs
{
    /// <summary>
    /// Список тарифов
    /// </summary>
    public partial class Tariffs : Page, IProviderPage
    {
        public Tariffs()
        {
            InitializeComponent();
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
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.Tenge
{
    /// <summary>
    /// Поиск получателя по названию (Tenge_FindProvider)
    /// </summary>
    public partial class FindProvider : Page, INavigationPage, IFindProviderPage, ISupportVisualizePage
    {
        public FindProvider()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.FindProviderPages);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
            Letters.KeyboardClick += Letters_KeyboardClick;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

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

        private List<MenuItem> groups = new List<MenuItem>();
        private List<MenuItem> providers = new List<MenuItem>();

        public event Action<MenuItem> onSelectItem;

        public void SetGroups(List<MenuItem> groups)
        {
            this.groups = groups ?? new List<MenuItem>();
            ShowItems();
        }

        public void SetProviders(List<MenuItem> providers)
        {
            this.providers = providers ?? new List<MenuItem>();
            ShowItems();
        }

        /// <summary>Сначала группы, затем получатели</summary>
        private void ShowItems()
        {
            ItemsPanel.Children.Clear();
            foreach (var item in groups.Concat(providers))
                AddItem(item);
        }

        private void AddItem(MenuItem item)
        {
            var tile = new TengeProviderControl { Margin = new Thickness(5) };
            tile.SetParameters(string.IsNullOrEmpty(item.Image) ? string.Empty : HelperPage.GetFileName(item.Image), item.Label, Item_MouseDown, item);
            ItemsPanel.Children.Add(tile);
        }

        private void Item_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            SelectItem((MenuItem)((FrameworkElement)sender).Tag);
        }

        private void SelectItem(MenuItem item)
        {
            var handler = onSelectItem;
            if (handler != null)
                handler(item);
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        private string filter = string.Empty;

        public event Action<string> onFilterChanged;

        private void Letters_KeyboardClick(string key)
        {
            if (PageInput.IsEnter(key))
                return;
            ChangeFilter(filter + key);
        }

        private void Erase_Click(object sender, RoutedEventArgs e)
        {
            ChangeFilter(PageInput.Apply(filter, "arr", 0));
        }

        private void ChangeFilter(string value)
        {
            filter = value;
            FilterText.Text = filter.Length > 0 ? filter : " ";
            var handler = onFilterChanged;
            if (handler != null)
                handler(filter);
        }
    }
}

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
    /// Список групп и получателей (Tenge_Pages, Tenge_Pages2, Tenge_HandleMobileProviderChoise)
    /// </summary>
    public partial class Pages : Page, INavigationPage, IProviderPage, IGroupHeaderVisualizePage, ISupportVisualizePage
    {
        public Pages()
        {
            InitializeComponent();
            NavigationPanel.PrepareView(EnumPageType.Pages);
            NavigationPanel.onNavigationButtonClick += OnNavigation;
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

        public void SetGroupHeader(MenuItem group)
        {
            GroupText.Text = group != null ? group.Label : string.Empty;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Список групп и получателей (SollaTroGroupsAndProviders)
    /// </summary>
    public partial class GroupsAndProvidersPage : Page, INavigationPage, IProviderPage, IGroupHeaderVisualizePage, ISupportVisualizePage
    {
        public GroupsAndProvidersPage()
        {
            InitializeComponent();
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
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
            var button = new Button { Content = item.Label, Tag = item, MinWidth = 260, Height = 80, Margin = new Thickness(5), FontSize = 22 };
            button.Click += Item_Click;
            ItemsPanel.Children.Add(button);
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            SelectItem((MenuItem)((Button)sender).Tag);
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

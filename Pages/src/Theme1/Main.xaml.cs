using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI;

namespace Pages.Theme1
{
    /// <summary>
    /// Главное меню: группы и популярные получатели, оферта, поиск и дубликат чека (NorteRia_Main)
    /// </summary>
    public partial class Main : Page, IProviderPage, IIndexPage
    {
        public Main()
        {
            InitializeComponent();
        }

        public event Action<ControlButton> onControlButtonClick;

        private void RaiseControl(ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        private void offerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControl(new NorteRiaControlButton_IndexOffer());
        }

        private void findButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControl(new NorteRiaControlButton_FindProvider());
        }

        private void duplicateButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControl(new NorteRiaControlButton_PrintCheckDuplicate());
        }

        public void SetCallCenterPhone(string phone)
        {
            phoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            dealerText.Text = name ?? string.Empty;
        }

        /// <summary>Погоды на этой странице нет</summary>
        public void VisualizeWeather(bool show)
        {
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

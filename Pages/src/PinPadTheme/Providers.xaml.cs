using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;
using UI;
using devices.PinPad;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.PinPadTheme
{
    /// <summary>
    /// Получатели группы PinPad (PinPad_Providers)
    /// </summary>
    public partial class Providers : Page, INavigationPage, IProviderPage, IPinPadPage
    {
        public Providers()
        {
            InitializeComponent();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Back());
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

        /// <summary>Кнопка PinPad с номером n выбирает n-й элемент списка</summary>
        private void SelectItemAt(int index)
        {
            var items = ItemsList.ItemsSource as List<MenuItem>;
            if (items != null && index >= 0 && index < items.Count)
                SelectItem(items[index]);
        }

        /// <summary>Клавиша PinPad приходит из потока устройства</summary>
        public void PinPadKeyDown(PinPadKeys key)
        {
            Dispatcher.BeginInvoke(new Action(() => OnPinPadKey(key)));
        }

        private void OnPinPadKey(PinPadKeys key)
        {
            if (PageInput.SideButton(key) >= 0)
            {
                SelectItemAt(PageInput.SideButton(key));
                return;
            }
            if (key == PinPadKeys.Btn_Cancel)
            {
                OnNavigation(new PinPadNavigationButton_Back());
                return;
            }
        }
    }
}

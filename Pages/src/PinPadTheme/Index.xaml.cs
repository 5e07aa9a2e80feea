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
    /// Стартовая страница PinPad (PinPad_Index): группы и получатели, выбор кнопками экрана или боковыми кнопками PinPad
    /// </summary>
    public partial class Index : Page, IIndexPage, IProviderPage, IPinPadPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public Index()
        {
            InitializeComponent();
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

        private void OfferButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new PinPadControlButton_IndexOffer());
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
        }
    }
}

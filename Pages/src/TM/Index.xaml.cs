using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ClientServer;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.TM
{
    /// <summary>
    /// Стартовая страница темы TM (TM_Index, номер темы 1): кнопки услуг и список получателей
    /// </summary>
    public partial class Index : Page, IIndexPage, IProviderPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public Index()
        {
            InitializeComponent();
        }

        private void Language0Button_Click(object sender, RoutedEventArgs e)
        {
            GlobalApp.Language = Country.RU;
        }

        private void Language1Button_Click(object sender, RoutedEventArgs e)
        {
            GlobalApp.Language = Country.Turkmen;
        }

        private void Language2Button_Click(object sender, RoutedEventArgs e)
        {
            GlobalApp.Language = Country.English;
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

        private void TMCellButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_TMCell());
        }

        private void OBMENOButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_OBMENO());
        }

        private void TVButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_TV());
        }

        private void InternetButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_Internet());
        }

        private void PhoneButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_Phone());
        }

        private void CDMAButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_CDMA());
        }

        private void TMInternetButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new TMControlButton_TMInternet());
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
            // Группы этой темы открываются своими кнопками: список показывает получателей, группы хранятся
            groupItems = groups ?? new List<MenuItem>();
        }

        /// <summary>
        /// Страниц групп и сообщений о недоступности у этой темы нет: в списке только доступные получатели
        /// </summary>
        private void ShowItems()
        {
            ItemsList.ItemsSource = providerItems
                .OfType<ProviderItem>()
                .Where(item => !item.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(item.Service_Id))
                .Cast<MenuItem>()
                .ToList();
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
    }
}

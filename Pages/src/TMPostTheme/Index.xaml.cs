using System;
using System.Windows;
using System.Windows.Controls;
using ClientServer;
using UI;

namespace Pages.TMPostTheme
{
    /// <summary>
    /// Стартовая страница TMPostTheme (TMPostTheme_Index)
    /// </summary>
    public partial class Index : Page, IIndexPage
    {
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

        public event Action<ControlButton> onControlButtonClick;

        private void RaiseControlButton(ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onPayButtonClick;
            if (handler != null)
                handler();
        }

        public event Action onPayButtonClick;
    }
}

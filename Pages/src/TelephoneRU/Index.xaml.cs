using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.TelephoneRU
{
    /// <summary>
    /// Главная страница темы TelephoneRU: пополнение мобильного и все услуги (TelephoneRU_Index)
    /// </summary>
    public partial class Index : Page, IIndexPage
    {
        public Index()
        {
            InitializeComponent();
        }

        public event Action<UI.ControlButton> onControlButtonClick;

        private void RaiseControlButton(UI.ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        public void SetCallCenterPhone(string phone)
        {
            phoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            dealerText.Text = name;
        }

        public void VisualizeWeather(bool show)
        {
            if (show)
            {
                weatherPanel.Visibility = Visibility.Visible;
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.TelephoneRU, weatherPanel);
            }
            else
            {
                WeatherHelper.HideWeather(weatherPanel);
                weatherPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void offerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexOffer());
        }

        /// <summary>Кнопка "Все услуги"</summary>
        public event Action onMenuButtonClick;

        /// <summary>Кнопка получателя: номер услуги получателя в свойстве Tag кнопки</summary>
        public event Action<string> onProviderButtonClick;

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onMenuButtonClick;
            if (handler != null)
                handler();
        }

        private void providerButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onProviderButtonClick;
            if (handler != null)
                handler((string)((FrameworkElement)sender).Tag);
        }
    }
}

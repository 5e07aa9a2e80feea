using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.BankTheme
{
    /// <summary>
    /// Главная страница банковской темы
    /// </summary>
    public partial class Index : Page, IIndexPage, ISupportVisualizePage, ITimerVisualizePage
    {
        public Index()
        {
            InitializeComponent();
        }

        public event Action<UI.ControlButton> onControlButtonClick;

        public void SetCallCenterPhone(string phone)
        {
            phoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            providerText.Text = name;
        }

        /// <summary>Погода; вызывается и из потока обновления погоды</summary>
        public void VisualizeWeather(bool show)
        {
            Dispatcher.Invoke(new Action(() => weatherPanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed));
            if (show)
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.BankTheme, weatherPanel);
            else
                WeatherHelper.HideWeather(weatherPanel);
        }

        private void RaiseControlButton(UI.ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        public event Action onPayButtonClick;

        public event Action onCreditsButtonClick;

        public event Action onFreeRequisitesButtonClick;

        public event Action onMoneyTransferButtonClick;

        public event Action onVisaMastercardButtonClick;

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = onPayButtonClick;
            if (handler != null)
                handler();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            var handler = onCreditsButtonClick;
            if (handler != null)
                handler();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            var handler = onFreeRequisitesButtonClick;
            if (handler != null)
                handler();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            var handler = onMoneyTransferButtonClick;
            if (handler != null)
                handler();
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            var handler = onVisaMastercardButtonClick;
            if (handler != null)
                handler();
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexOffer());
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using UI;

namespace Pages.RenneBex
{
    /// <summary>
    /// Стартовая страница RenneBex (RenneBex_Index): выдача денег, регистрация, оплата услуг
    /// </summary>
    public partial class Index : Page, IIndexPage
    {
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

        private void GetMoneyButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onGetMoneyButtonClick;
            if (handler != null)
                handler();
        }

        private void RegisterButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onRegisterButtonClick;
            if (handler != null)
                handler();
        }

        private void ServiceButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onServiceButtonClick;
            if (handler != null)
                handler();
        }

        public event Action onGetMoneyButtonClick;
        public event Action onRegisterButtonClick;
        public event Action onServiceButtonClick;

        private void OfferButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new VELRELINControlButton_IndexOffer());
        }

        public event Action<ControlButton> onControlButtonClick;

        private void RaiseControlButton(ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.OBMENO
{
    /// <summary>
    /// Главная страница темы OBMENO (OBMENO_Index)
    /// </summary>
    public partial class Index : Page, IIndexPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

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
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.OBMENO, weatherPanel);
            }
            else
            {
                WeatherHelper.HideWeather(weatherPanel);
                weatherPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void servicesButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexServices());
        }

        private void obmenoButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_OBMENO());
        }

        private void obmenoBankButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_OBMENOBank());
        }

        private void bankButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexBank());
        }

        private void lorraRelButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_LorraRel());
        }

        private void offerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexOffer());
        }

        private bool isLorraRel = true;

        /// <summary>Доступен ли электронный кошелек: без него его кнопка скрыта</summary>
        public bool IsLorraRel
        {
            get { return isLorraRel; }
            set
            {
                isLorraRel = value;
                lorraRelButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>Акция: каждый N-й платеж</summary>
        public void OnActionLabel(long paymentNumber)
        {
            infoText.Text = "Акция! Каждый " + paymentNumber + "-й платеж без комиссии";
        }
    }
}

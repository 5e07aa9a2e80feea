using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Главная страница темы: разделы, баннеры и акции (Regional_Index)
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
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.Regional, weatherPanel);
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

        private void bankButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexBank());
        }

        private void entertainmentButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexEntertainment());
        }

        private void bukmekerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexBukmeker());
        }

        private void gameButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexGame());
        }

        private void qiwiButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_QiwiWallet());
        }

        private void mobileSngButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_MobileSng());
        }

        private void templateButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_Template());
        }

        private void otherServicesButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_OtherServices());
        }

        private void fmsButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_FMS());
        }

        private void insuranceButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_Insurance());
        }

        private void zkhButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_ZkhIrkutsk());
        }

        private void musicButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_MusicTerminal());
        }

        private void lorraRelButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_LorraRel());
        }

        private void offerButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexOffer());
        }

        private Action<global::Pages.Banner.BannerType> _onBannerButtonPresses;

        /// <summary>Кнопки баннеров видны, когда на событие подписались</summary>
        public event Action<global::Pages.Banner.BannerType> onBannerButtonPresses
        {
            add
            {
                _onBannerButtonPresses += value;
                bannerMainMiniGameButton.Visibility = Visibility.Visible;
                bannerProbusinessButton.Visibility = Visibility.Visible;
                bannerPreQualificationButton.Visibility = Visibility.Visible;
                bannerDatingButton.Visibility = Visibility.Visible;
                bannerUtinetButton.Visibility = Visibility.Visible;
                bannerSpeedTraderButton.Visibility = Visibility.Visible;
                bannerActivationKuponButton.Visibility = Visibility.Visible;
                bannerBetButton.Visibility = Visibility.Visible;
                bannerStoLotoButton.Visibility = Visibility.Visible;
                bannerKasbiButton.Visibility = Visibility.Visible;
                bannerChurchButton.Visibility = Visibility.Visible;
            }
            remove { _onBannerButtonPresses -= value; }
        }

        private void RaiseBanner(global::Pages.Banner.BannerType banner)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(banner);
        }

        private void bannerMainMiniGameButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.MainMiniGame);
        }

        private void bannerProbusinessButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Probusiness);
        }

        private void bannerPreQualificationButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.PreQualification);
        }

        private void bannerDatingButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Dating);
        }

        private void bannerUtinetButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Utinet);
        }

        private void bannerSpeedTraderButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.SpeedTrader);
        }

        private void bannerActivationKuponButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.ActivationKupon);
        }

        private void bannerBetButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Bet);
        }

        private void bannerStoLotoButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.StoLoto);
        }

        private void bannerKasbiButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Kasbi);
        }

        private void bannerChurchButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseBanner(global::Pages.Banner.BannerType.Church);
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопка события видна, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                promoButton.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void promoButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPromoButtonPresses;
            if (handler != null)
                handler(1);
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

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Главная страница темы: разделы, баннеры и акции
    /// </summary>
    public partial class Index : Page, IIndexPage, ISupportVisualizePage, ITimerVisualizePage, ICachePage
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
                WeatherHelper.VisualizeWeather(default(pelranix.AdvertisingPlace), pelranix.Theme.VELRELIN, weatherPanel);
            else
                WeatherHelper.HideWeather(weatherPanel);
        }

        private void RaiseControlButton(UI.ControlButton button)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler(button);
        }

        private Action _onPayButtonClick;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action onPayButtonClick
        {
            add
            {
                _onPayButtonClick += value;
                button15.Visibility = Visibility.Visible;
            }
            remove { _onPayButtonClick -= value; }
        }

        private Action _onTourButtonClick;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action onTourButtonClick
        {
            add
            {
                _onTourButtonClick += value;
                button16.Visibility = Visibility.Visible;
                HideSections();
            }
            remove { _onTourButtonClick -= value; }
        }

        private Action _onAddAdventClick;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action onAddAdventClick
        {
            add
            {
                _onAddAdventClick += value;
                button17.Visibility = Visibility.Visible;
            }
            remove { _onAddAdventClick -= value; }
        }

        private Action<global::Pages.Banner.BannerType> _onBannerButtonPresses;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action<global::Pages.Banner.BannerType> onBannerButtonPresses
        {
            add
            {
                _onBannerButtonPresses += value;
                button18.Visibility = Visibility.Visible;
                button19.Visibility = Visibility.Visible;
                button20.Visibility = Visibility.Visible;
                button21.Visibility = Visibility.Visible;
                button22.Visibility = Visibility.Visible;
                button23.Visibility = Visibility.Visible;
                button24.Visibility = Visibility.Visible;
                button25.Visibility = Visibility.Visible;
                button26.Visibility = Visibility.Visible;
                button27.Visibility = Visibility.Visible;
                button28.Visibility = Visibility.Visible;
            }
            remove { _onBannerButtonPresses -= value; }
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                button29.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexServices());
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexBank());
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexEntertainment());
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexBukmeker());
        }

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexGame());
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_QiwiWallet());
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_MobileSng());
        }

        private void button7_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_Template());
        }

        private void button8_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_OtherServices());
        }

        private void button9_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_Insurance());
        }

        private void button10_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_ZkhIrkutsk());
        }

        private void button11_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_FMS());
        }

        private void button12_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_MusicTerminal());
        }

        private void button13_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_LorraRel());
        }

        private void button14_Click(object sender, RoutedEventArgs e)
        {
            RaiseControlButton(new UI.VELRELINControlButton_IndexOffer());
        }

        private void button15_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPayButtonClick;
            if (handler != null)
                handler();
        }

        private void button16_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onTourButtonClick;
            if (handler != null)
                handler();
        }

        private void button17_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onAddAdventClick;
            if (handler != null)
                handler();
        }

        private void button18_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.SyvonoBank);
        }

        private void button19_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.ProBuisnessBank);
        }

        private void button20_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.HomeCreditBank);
        }

        private void button21_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.Dating);
        }

        private void button22_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.Utinet);
        }

        private void button23_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.SpeedTrader);
        }

        private void button24_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.InternetVELRELINBankCredits);
        }

        private void button25_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.InternetVELRELINBankBukmeker);
        }

        private void button26_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.StoLoto);
        }

        private void button27_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.KasbiBanner);
        }

        private void button28_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onBannerButtonPresses;
            if (handler != null)
                handler(global::Pages.Banner.BannerType.Church);
        }

        private void button29_Click(object sender, RoutedEventArgs e)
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
                button13.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>Туристическая тема ведет в оплату и туры своими кнопками: разделы главной страницы скрыты</summary>
        private void HideSections()
        {
            for (int i = 0; i <= 13; i++)
                buttonsPanel.Children[i].Visibility = Visibility.Collapsed;
        }

        /// <summary>Акция: каждый N-й платеж</summary>
        public void OnActionLabel(long paymentNumber)
        {
            infoText.Text = "Акция! Каждый " + paymentNumber + "-й платеж без комиссии";
        }
    }
}

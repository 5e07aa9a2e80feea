using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Стартовая страница SollaTro (SollaTroIndex)
    /// </summary>
    public partial class IndexPage : Page, IIndexPage, ICachePage
    {
        // состояние этой страницы живет между посещениями (фабрика): подписки ставятся один раз
        public bool ItsCache { get; set; }
        public bool ItsCache2 { get; set; }
        public bool ItsCache3 { get; set; }

        public IndexPage()
        {
            InitializeComponent();
            NextButton.Tag = new SollaTroControlButton_Next();
            UWalletButton.Tag = new SollaTroControlButton_UWallet();
            FinanceButton.Tag = new SollaTroControlButton_Finance();
            FindButton.Tag = new SollaTroControlButton_Find();
            AboutButton.Tag = new SollaTroControlButton_About();
        }

        public event Action<ControlButton> onControlButtonClick;

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)((Button)sender).Tag);
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void SetDealerName(string name)
        {
            DealerText.Text = name ?? string.Empty;
        }

        /// <summary>Погода на этой теме не показывается, отмечается только признак</summary>
        public void VisualizeWeather(bool show)
        {
            WeatherText.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetTerminalInformation(string terminal)
        {
            TerminalText.Text = "Терминал № " + terminal;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Платеж принят
    /// </summary>
    public partial class Ok : Page, INavigationPage, IPaymentAcceptPage, IDisposable
    {
        public Ok()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Payment_Accept);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private int currentSumm;
        private decimal amountToSumm;
        private string checkText;

        public int CurrentSummEPM { get; set; }

        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                sumText.Text = "Внесено: " + currentSumm + " руб.";
            }
        }

        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                amountText.Text = "Зачислено: " + amountToSumm.ToString("0.00") + " руб.";
            }
        }

        /// <summary>Текст чека</summary>
        public string CheckText
        {
            get { return checkText; }
            set
            {
                checkText = value;
                infoText.Text = value;
            }
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопки события видны, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                button0.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void button0_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPromoButtonPresses;
            if (handler != null)
                handler(1);
        }

        public void Dispose()
        {
        }
    }
}

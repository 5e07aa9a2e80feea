using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Платеж принят, чек платежа (Regional_PaymentAccept)
    /// </summary>
    public partial class Ok : Page, INavigationPage, IPaymentAcceptPage, IDisposable
    {
        public Ok()
        {
            InitializeComponent();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Menu());
        }

        /// <summary>Состояние обращается к странице и из рабочих потоков</summary>
        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private int currentSumm;

        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                OnUi(() => sumText.Text = "Внесено: " + value + " руб.");
            }
        }

        public int CurrentSummEPM { get; set; }

        private decimal amountToSumm;

        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                OnUi(() => amountText.Text = "К зачислению: " + value.ToString("0.00") + " руб.");
            }
        }

        private string checkText;

        /// <summary>Текст чека платежа</summary>
        public string CheckText
        {
            get { return checkText; }
            set
            {
                checkText = value;
                OnUi(() => checkTextBlock.Text = value);
            }
        }

        public void SetNumber(string number)
        {
            OnUi(() => numberText.Text = number);
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            OnUi(() => providerText.Text = provider != null ? provider.Label : string.Empty);
        }

        public void Dispose()
        {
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
    }
}

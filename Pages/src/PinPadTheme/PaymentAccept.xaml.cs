using System;
using System.Windows;
using System.Windows.Controls;
using UI;
using devices.PinPad;
using pelranix;

namespace Pages.PinPadTheme
{
    /// <summary>
    /// Платёж принят PinPad (PinPad_PaymentAccept)
    /// </summary>
    public partial class PaymentAccept : Page, INavigationPage, IPaymentAcceptPage, IDisposable, IPinPadPage
    {
        public PaymentAccept()
        {
            InitializeComponent();
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation(new PinPadNavigationButton_Next());
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void OnNavigation(NavigationButton button)
        {
            RaiseNavigation(button);
        }

        private void RaiseNavigation(NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetNumber(string number)
        {
            NumberText.Text = "Номер: " + number;
        }

        private int currentSumm;
        private decimal amountToSumm;

        /// <summary>Внесённая сумма</summary>
        public int CurrentSumm
        {
            get { return currentSumm; }
            set
            {
                currentSumm = value;
                SummText.Text = "Внесено: " + value;
            }
        }

        public int CurrentSummEPM { get; set; }

        /// <summary>Зачисленная сумма</summary>
        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                AmountText.Text = "Зачислено: " + value.ToString("0.##");
            }
        }

        /// <summary>Текст чека</summary>
        public string CheckText
        {
            get { return CheckTextBlock.Text; }
            set { CheckTextBlock.Text = value; }
        }

        /// <summary>Клавиша PinPad приходит из потока устройства</summary>
        public void PinPadKeyDown(PinPadKeys key)
        {
            Dispatcher.BeginInvoke(new Action(() => OnPinPadKey(key)));
        }

        private void OnPinPadKey(PinPadKeys key)
        {
            if (key == PinPadKeys.Btn_Enter)
            {
                OnNavigation(new PinPadNavigationButton_Next());
                return;
            }
        }

        public void Dispose()
        {
            // Клавиатуры и таймеров у страницы нет
        }
    }
}

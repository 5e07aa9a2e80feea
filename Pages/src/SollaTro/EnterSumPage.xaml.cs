using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Ввод денег (SollaTroEnterSum)
    /// </summary>
    public partial class EnterSumPage : Page, INavigationPage, IEnterSummPage, ISupportVisualizePage, IPaymentForTerminalPage, IDisposable
    {
        public EnterSumPage()
        {
            InitializeComponent();
            NextButton.Tag = new SollaTroNavigationButton_Next();
            NextButton.Visibility = Visibility.Hidden;
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            OnNavigation((NavigationButton)((Button)sender).Tag);
        }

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

        private int currenSumm;
        private decimal amountToSumm;

        public decimal MinPaymentSumm { get; set; }

        public decimal MaxPaymentSumm { get; set; }

        /// <summary>Внесённая сумма; оплатить можно, когда она не меньше минимальной</summary>
        public int CurrenSumm
        {
            get { return currenSumm; }
            set
            {
                currenSumm = value;
                SummText.Text = "Внесено: " + value;
                LimitsText.Text = "Минимум: " + PageInput.Money(MinPaymentSumm) + (MaxPaymentSumm > 0 ? ", максимум: " + PageInput.Money(MaxPaymentSumm) : string.Empty);
                NextButton.Visibility = value > 0 && value >= MinPaymentSumm ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public int CurrentSummEPM { get; set; }

        /// <summary>Сумма к зачислению</summary>
        public decimal AmountToSumm
        {
            get { return amountToSumm; }
            set
            {
                amountToSumm = value;
                AmountText.Text = "К зачислению: " + PageInput.Money(value);
            }
        }

        public event Action onCommissionButtonClick;

        public void SetNumber(string number)
        {
            NumberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetCommissionInfo(string commission)
        {
            CommissionText.Text = commission ?? string.Empty;
        }

        public void SetCommissionInfo(IList<Comissions.CommissionTextDescription> descriptions)
        {
            if (descriptions == null || descriptions.Count == 0)
                return;
            CommissionText.Text = string.Join(Environment.NewLine, descriptions.Select(d => (d.PaymentSummExists ? d.Ps + ": " : string.Empty) + d.Description));
        }

        public void SetPrinterText(string text)
        {
            PrinterText.Text = text ?? string.Empty;
        }

        public void SetPaymentForTerminalText()
        {
            TerminalText.Text = "С платежа удерживается плата за терминал";
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void Dispose()
        {
        }
    }
}

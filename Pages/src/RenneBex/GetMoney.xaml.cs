using System;
using System.Windows;
using System.Windows.Controls;
using Pages.TM.Helpers;

namespace Pages.RenneBex
{
    /// <summary>
    /// Выбор суммы выдачи RenneBex (RenneBex_GetMoney)
    /// </summary>
    public partial class GetMoney : Page, IDispensePage
    {
        public GetMoney()
        {
            InitializeComponent();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
        }

        public event Action onBackButtonClick;

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onBackButtonClick;
            if (handler != null)
                handler();
        }

        public event Action onNextButtonClick;

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNextButtonClick;
            if (handler != null)
                handler();
        }

        private string amountText = string.Empty;

        /// <summary>Запрошенная сумма</summary>
        public decimal Amount
        {
            get
            {
                decimal amount;
                return decimal.TryParse(amountText, out amount) ? amount : 0;
            }
        }

        public void SetBalance(decimal balance)
        {
            BalanceText.Text = "Баланс: " + balance.ToString("0.##");
        }

        /// <summary>Купюры в устройстве выдачи</summary>
        public void SetInfo(string info)
        {
            InfoText.Text = info ?? string.Empty;
        }

        public void SetWarning(string warning)
        {
            WarningText.Text = warning ?? string.Empty;
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            amountText = PageInput.Apply(amountText, key, 7);
            AmountText.Text = "Сумма: " + (amountText.Length > 0 ? amountText : "0");
            WarningText.Text = string.Empty;
        }
    }
}

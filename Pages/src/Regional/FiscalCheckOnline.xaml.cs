using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Онлайн-запрос фискального чека после платежа (Regional_FiscalCheckOnline)
    /// </summary>
    public partial class FiscalCheckOnline : Page, IFiscalCheckOnlinePage, IPaymentAcceptPage
    {
        public FiscalCheckOnline()
        {
            InitializeComponent();
            infoText.Text = "Идет запрос фискального чека...";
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

        private bool isAccountShow = true;

        /// <summary>Показывать ли номер платежа</summary>
        public bool IsAccountShow
        {
            get { return isAccountShow; }
            set
            {
                isAccountShow = value;
                OnUi(() => numberText.Visibility = value ? Visibility.Visible : Visibility.Collapsed);
            }
        }

        public void SetFiscalCheckRequestResult(bool result)
        {
            OnUi(() => infoText.Text = result ? "Фискальный чек отправлен" : "Не удалось получить фискальный чек");
        }
    }
}

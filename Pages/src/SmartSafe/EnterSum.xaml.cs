using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Comissions;
using pelranix;

namespace Pages.SmartSafe
{
    /// <summary>
    /// Внесение денег в сейф (SmartSafe_EnterSum)
    /// </summary>
    public partial class EnterSum : Page, IEnterSummPage, IDisposable
    {
        public EnterSum()
        {
            InitializeComponent();
        }

        public void SetProvider(ProviderItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void SetNumber(string number)
        {
            NumberText.Text = "Номер: " + number;
        }

        private decimal minPaymentSumm;
        private decimal maxPaymentSumm;
        private int currenSumm;
        private decimal amountToSumm;

        public decimal MinPaymentSumm
        {
            get { return minPaymentSumm; }
            set { minPaymentSumm = value; ShowLimits(); }
        }

        public decimal MaxPaymentSumm
        {
            get { return maxPaymentSumm; }
            set { maxPaymentSumm = value; ShowLimits(); }
        }

        /// <summary>Внесённая сумма</summary>
        public int CurrenSumm
        {
            get { return currenSumm; }
            set
            {
                currenSumm = value;
                SummText.Text = "Внесено: " + value;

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
                AmountText.Text = "К зачислению: " + value.ToString("0.##");
            }
        }

        private void ShowLimits()
        {
            LimitsText.Text = maxPaymentSumm > 0
                ? string.Format("Сумма от {0:0.##} до {1:0.##}", minPaymentSumm, maxPaymentSumm)
                : string.Format("Сумма от {0:0.##}", minPaymentSumm);
        }

        public void SetCommissionInfo(string commission)
        {
            CommissionText.Text = commission ?? string.Empty;
        }

        public void SetCommissionInfo(IList<CommissionTextDescription> descriptions)
        {
            CommissionListText.Text = descriptions == null
                ? string.Empty
                : string.Join(Environment.NewLine, descriptions.Select(d => string.IsNullOrEmpty(d.Ps) ? d.Description : d.Ps + " " + d.Description));
        }

        public void SetPrinterText(string text)
        {
            PrinterText.Text = text ?? string.Empty;
        }

        public event Action onCommissionButtonClick;

        private void RaiseCommission()
        {
            var handler = onCommissionButtonClick;
            if (handler != null)
                handler();
        }

        public void Dispose()
        {
            // Клавиатуры и таймеров у страницы нет: деньги принимает состояние
        }
    }
}

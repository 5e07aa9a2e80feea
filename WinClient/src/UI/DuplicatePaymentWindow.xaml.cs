using System;
using System.Windows;
using pelranix;
using WinClient.Core;
using WinClient.DataLayer;

namespace WinClient.UI
{
    /// <summary>
    /// Дублирование платежа несколько раз: каждая копия получает свои номера транзакции и чека,
    /// текущего оператора и время и сразу идет на отправку, как при одиночном дублировании.
    /// </summary>
    public partial class DuplicatePaymentWindow : Window
    {
        private readonly PaymentDto payment;

        public DuplicatePaymentWindow(PaymentDto payment)
        {
            InitializeComponent();
            this.payment = payment;
            count.Minimum = 1;
            count.Maximum = 100;
            count.Value = 1;
            paymentInfo.Text = string.Format("Платеж {0}: услуга {1}, счет {2}, сумма {3} (к зачислению {4})",
                payment.TransactionNumber, payment.ServiceID, payment.AccountNumber, payment.AmountFrom, payment.AmountTo);
        }

        /// <summary>
        /// Сколько копий создано.
        /// </summary>
        public int Created { get; private set; }

        private void Duplicate_Click(object sender, RoutedEventArgs e)
        {
            long copies = count.Value;
            if (MessageBox.Show(string.Format("Вы действительно хотите дублировать платеж {0} раз?", copies), "Предупреждение",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            try
            {
                var paymentBase = PaymentBaseFactory.GetInstance();
                for (int i = 0; i < copies; i++)
                {
                    // Номера берутся из TerminalData, поэтому счетчик увеличивается до создания копии.
                    TerminalData.Data.Increment();
                    paymentBase.AddPayment(new PaymentDto(TerminalData.Data.Last_transaction,
                        payment.ServiceID,
                        PersonData.Data.Login,
                        payment.AccountNumber,
                        payment.AmountFrom,
                        payment.AmountTo,
                        TerminalData.Data.Last_receipt,
                        DateTime.Now,
                        PersonData.Data.Terminal_id,
                        PaymentStatus.Process));
                    Created++;
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("DuplicatePaymentWindow", ex);
                error.Text = string.Format("Создано копий: {0}. Ошибка: {1}", Created, ex.Message);
                return;
            }

            DialogResult = true;
        }
    }
}

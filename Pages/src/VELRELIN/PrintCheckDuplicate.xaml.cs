using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Печать дубликата чека по дате, номеру чека и телефону
    /// </summary>
    public partial class PrintCheckDuplicate : Page, INavigationPage, IPrintCheckDuplicatePage, IDisposable
    {
        public PrintCheckDuplicate()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.PrintCheckDuplicate);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
            keyboard.onKeyboardClick += keyboard_onKeyboardClick;
            ShowFields();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private DateTime date = DateTime.Today;
        private string receipt = string.Empty;
        private string phone = string.Empty;
        private bool canPrint;

        public event Action<pelranix.CheckDuplicateParams> onPrintCheck;

        /// <summary>Есть ли принтер для печати</summary>
        public bool CanPrint
        {
            get { return canPrint; }
            set
            {
                canPrint = value;
                printButton.IsEnabled = value;
                if (!value)
                    infoText.Text = "Печать недоступна";
            }
        }

        /// <summary>Итог поиска платежа; вызывается и из потока запроса</summary>
        public void SetStatus(bool isSuccess, string message)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                infoText.Text = message;
                printButton.IsEnabled = canPrint;
            }));
        }

        private void ShowFields()
        {
            dateText.Text = "Дата платежа: " + date.ToString("dd.MM.yyyy");
            receiptText.Text = "Номер чека: " + receipt;
            phoneText.Text = "Телефон: " + phone;
        }

        private void prevDay_Click(object sender, RoutedEventArgs e)
        {
            date = date.AddDays(-1);
            ShowFields();
        }

        private void nextDay_Click(object sender, RoutedEventArgs e)
        {
            if (date < DateTime.Today)
                date = date.AddDays(1);
            ShowFields();
        }

        private void keyboard_onKeyboardClick(string key)
        {
            var value = receiptField.IsChecked == true ? receipt : phone;
            if (key == "clr")
                value = string.Empty;
            else if (key == "arr")
            {
                if (value.Length > 0)
                    value = value.Substring(0, value.Length - 1);
            }
            else if (value.Length < 15)
                value += key;
            if (receiptField.IsChecked == true)
                receipt = value;
            else
                phone = value;
            ShowFields();
        }

        private void printButton_Click(object sender, RoutedEventArgs e)
        {
            long number;
            var param = new pelranix.CheckDuplicateParams
            {
                Date = date,
                ReceiptID = long.TryParse(receipt, out number) ? number : (long?)null,
                PhoneNumber = phone
            };
            var handler = onPrintCheck;
            if (handler == null)
                return;
            printButton.IsEnabled = false;
            handler(param);
            if (!string.IsNullOrEmpty(param.Msg))
                infoText.Text = param.Msg;
            if (!param.IsSuccess)
                printButton.IsEnabled = canPrint;
        }

        public void Dispose()
        {
            keyboard.Dispose();
        }
    }
}

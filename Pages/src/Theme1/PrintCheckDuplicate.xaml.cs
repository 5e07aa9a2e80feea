using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Theme1
{
    /// <summary>
    /// Поиск платежа и печать копии чека (NorteRia_PrintCheckDuplicate)
    /// </summary>
    public partial class PrintCheckDuplicate : Page, INavigationPage, IPrintCheckDuplicatePage, IDisposable
    {
        public PrintCheckDuplicate()
        {
            InitializeComponent();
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

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.NorteRiaNavigationButton_Menu());
        }

        /// <summary>Состояние обращается к странице и из рабочих потоков</summary>
        private void OnUi(Action action)
        {
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.BeginInvoke(action);
        }

        private DateTime date = DateTime.Today;
        private string receipt = string.Empty;
        private string phone = string.Empty;
        private bool byReceipt = true;
        private bool canPrint = true;

        /// <summary>Есть ли принтер: без него печать недоступна</summary>
        public bool CanPrint
        {
            get { return canPrint; }
            set
            {
                canPrint = value;
                ShowFields();
            }
        }

        public event Action<pelranix.CheckDuplicateParams> onPrintCheck;

        public void SetStatus(bool isSuccess, string message)
        {
            OnUi(() => infoText.Text = message);
        }

        private void ShowFields()
        {
            dateText.Text = "Дата платежа: " + date.ToString("dd.MM.yyyy");
            numberText.Text = byReceipt ? "Номер чека: " + receipt : "Номер телефона: " + phone;
            fieldButton.Content = byReceipt ? "Искать по телефону" : "Искать по номеру чека";
            printButton.Visibility = canPrint && (byReceipt ? receipt.Length > 0 : phone.Length > 0) ? Visibility.Visible : Visibility.Collapsed;
            if (!canPrint)
                infoText.Text = "Печать чеков временно невозможна";
        }

        private void prevDayButton_Click(object sender, RoutedEventArgs e)
        {
            date = date.AddDays(-1);
            ShowFields();
        }

        private void nextDayButton_Click(object sender, RoutedEventArgs e)
        {
            if (date < DateTime.Today)
                date = date.AddDays(1);
            ShowFields();
        }

        private void fieldButton_Click(object sender, RoutedEventArgs e)
        {
            byReceipt = !byReceipt;
            ShowFields();
        }

        private void keyboard_onKeyboardClick(string key)
        {
            var value = byReceipt ? receipt : phone;
            if (key == "clr")
                value = string.Empty;
            else if (key == "arr")
            {
                if (value.Length > 0)
                    value = value.Substring(0, value.Length - 1);
            }
            else if (value.Length < (byReceipt ? 12 : 10))
                value += key;
            if (byReceipt)
                receipt = value;
            else
                phone = value;
            ShowFields();
        }

        private void printButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onPrintCheck;
            if (handler == null)
                return;
            var parameters = new pelranix.CheckDuplicateParams { Date = date };
            if (byReceipt)
                parameters.ReceiptID = long.Parse(receipt);
            else
                parameters.PhoneNumber = phone;
            infoText.Text = "Идет поиск платежа...";
            handler(parameters);
        }

        public void Dispose()
        {
            keyboard.onKeyboardClick -= keyboard_onKeyboardClick;
            keyboard.Dispose();
        }
    }
}

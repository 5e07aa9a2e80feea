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
    /// Печать дубликата чека (SollaTroCheckDuplicate)
    /// </summary>
    public partial class CheckDuplicatePage : Page, INavigationPage, IPrintCheckDuplicatePage, ISupportVisualizePage, IDisposable
    {
        public CheckDuplicatePage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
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

        private string phoneNumber = string.Empty;
        private string receipt = string.Empty;

        /// <summary>Печать разрешена (есть принтер и бумага)</summary>
        public bool CanPrint
        {
            get { return PrintButton.IsEnabled; }
            set { PrintButton.IsEnabled = value; }
        }

        public event Action<CheckDuplicateParams> onPrintCheck;

        public void SetStatus(bool isSuccess, string message)
        {
            PageInput.OnPage(this, () => StatusText.Text = isSuccess ? "Дубликат чека напечатан" : message);
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            if (ReceiptField.IsChecked == true)
            {
                receipt = PageInput.Apply(receipt, key, 18);
                ReceiptText.Text = receipt.Length > 0 ? receipt : " ";
            }
            else
            {
                phoneNumber = PageInput.Apply(phoneNumber, key, 10);
                PhoneNumberText.Text = phoneNumber.Length > 0 ? phoneNumber : " ";
            }
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            var handler = onPrintCheck;
            if (phoneNumber.Length == 0 || handler == null)
                return;
            long id;
            handler(new CheckDuplicateParams
            {
                Date = DateTime.Now,
                PhoneNumber = phoneNumber,
                ReceiptID = long.TryParse(receipt, out id) ? id : (long?)null
            });
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}

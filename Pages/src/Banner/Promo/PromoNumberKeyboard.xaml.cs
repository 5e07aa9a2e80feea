using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;

namespace Pages.Banner
{
    /// <summary>Ввод номера для акции</summary>
    public partial class PromoNumberKeyboard : Page, IEnterNumberPage, IDisposable
    {
        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 10 };
        int activeField;

        public PromoNumberKeyboard()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
        }

        void Field_Click(object sender, RoutedEventArgs e)
        {
            activeField = int.Parse((string)((Button)sender).Tag);
            ShowFields();
        }

        void Keyboard_Click(string key)
        {
            fieldValues[activeField] = InputText.Apply(fieldValues[activeField], key, fieldLength[activeField]);
            ShowFields();
            StoreFields();
        }

        void ShowFields()
        {
            field0.Content = fieldValues[0] + (activeField == 0 ? "_" : "");
        }

        void StoreFields()
        {
            CheckNumberEntered();
        }

        int maxLength = 10;

        public event Action onNumberEntered;

        public string AccountNumber
        {
            get { return fieldValues[0]; }
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
            var item = provider as ProviderItem;
            if (item != null && item.MaxLength > 0)
            {
                maxLength = item.MaxLength;
                fieldLength[0] = maxLength;
            }
        }

        void CheckNumberEntered()
        {
            if (fieldValues[0].Length == maxLength)
                RaiseNumberEntered();
        }

        void RaiseNumberEntered()
        {
            var handler = onNumberEntered;
            if (handler != null)
                handler();
        }

        void Next_Click(object sender, RoutedEventArgs e)
        {
            RaiseNumberEntered();
        }

        public void Dispose()
        {
            numberKeyboard.Dispose();
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using Pages.Banner;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Ввод номера кошелька для пополнения или регистрации</summary>
    public partial class EnterNumber : Page, IEnterNumberIndividualPage, IDisposable
    {
        public event Action onBackButtonClick;
        public event Action onCenterButtonClick;
        public event Action onNextButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 10 };
        int activeField;

        public EnterNumber()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onBackButtonClick": handler = onBackButtonClick; break;
                case "onCenterButtonClick": handler = onCenterButtonClick; break;
                case "onNextButtonClick": handler = onNextButtonClick; break;
            }
            if (handler != null)
                handler();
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

        public void SetNumber(string number)
        {
            fieldValues[0] = number ?? string.Empty;
            ShowFields();
        }

        bool isPayment;

        /// <summary>Пополнение кошелька (true) или регистрация (false)</summary>
        public bool IsPayment
        {
            get { return isPayment; }
            set { isPayment = value; modeText.Text = value ? "Пополнение кошелька" : "Регистрация кошелька"; }
        }

        public void Dispose()
        {
            numberKeyboard.Dispose();
        }
    }
}

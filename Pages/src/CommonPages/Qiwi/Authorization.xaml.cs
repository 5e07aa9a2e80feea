using System;
using System.Windows;
using System.Windows.Controls;
using pelranix;
using Pages.Banner;

namespace Pages.CommonPages.Qiwi
{
    /// <summary>Проверка номера кошелька QIWI и номер карты</summary>
    public partial class Authorization : Page, ICheckNumberPage, IDisposable
    {
        public event Action onBackButtonClick;
        public event Action onNextButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 19 };
        int activeField;

        public Authorization()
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
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        /// <summary>Номер карты, введенный к кошельку</summary>
        public string PCardNumber
        {
            get { return fieldValues[0]; }
        }

        public void SetResultAuthorization(bool result, string message)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => resultText.Text = (result ? "" : "Ошибка: ") + message));
        }

        public void Dispose()
        {
            numberKeyboard.Dispose();
        }
    }
}

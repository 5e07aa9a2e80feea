using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Телефон и пароль кошелька</summary>
    public partial class LoginPhone : Page, IValnoRenRequestPage, IDisposable
    {
        public event Action onBackButtonClick;
        public event Action onNextButtonClick;

        readonly string[] fieldValues = { "", "" };
        readonly int[] fieldLength = { 10, 10 };
        int activeField;

        public LoginPhone()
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
            field1.Content = fieldValues[1] + (activeField == 1 ? "_" : "");
        }

        void StoreFields()
        {
        }

        public void ShowResult(bool result, string message)
        {
            // вызывается из рабочего потока состояния
            Dispatcher.Invoke(new Action(() => resultText.Text = (result ? "" : "Ошибка: ") + message));
        }

        public string PhoneNumber
        {
            get { return fieldValues[0]; }
        }

        public string Password
        {
            get { return fieldValues[1]; }
        }

        public void Dispose()
        {
            numberKeyboard.Dispose();
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.SpeedTrader.Helpers;

namespace Pages.Banner.SpeedTrader
{
    /// <summary>Вход в игру SpeedTrader: телефон, пароль, регистрация</summary>
    public partial class MainPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "", "" };
        readonly int[] fieldLength = { 10, 10 };
        int activeField;

        public MainPage()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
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
            SpeedTraderGlobalValues.Phone = fieldValues[0];
            SpeedTraderGlobalValues.Password = fieldValues[1];
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Пол и возраст пользователя</summary>
    public partial class MyDataPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 2 };
        int activeField;

        public MyDataPage()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
            DatingGlobalValues.LastPage = DatingPage.EnterDataAboutMeState;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }

        void Choice_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            switch ((string)button.Tag)
            {
                case "0": DatingGlobalValues.MySex = 1; break;
                case "1": DatingGlobalValues.MySex = 0; break;
            }
            choiceText.Text = (string)button.Content;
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
            {
                int value;
                DatingGlobalValues.MyAge = int.TryParse(fieldValues[0], out value) ? value : (int?)null;
            }
        }
    }
}

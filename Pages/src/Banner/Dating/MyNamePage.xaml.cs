using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Имя пользователя</summary>
    public partial class MyNamePage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 30 };
        int activeField;

        public MyNamePage()
        {
            InitializeComponent();
            textKeyboard.IsRus = true;
            textKeyboard.KeyboardClick += Keyboard_Click;
            ShowFields();
            DatingGlobalValues.LastPage = DatingPage.EnterNameAboutMeState;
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
        }

        void StoreFields()
        {
            DatingGlobalValues.Name = fieldValues[0];
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using Pages.Banner.StoLoto.Helpers;
using Pages.Banner.StoLoto.Helpers.Games;

namespace Pages.Banner.StoLoto
{
    /// <summary>Телефон покупателя билета</summary>
    public partial class StoLoto_PhonePage : Page
    {
        public event Action<SLControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 10 };
        int activeField;

        public StoLoto_PhonePage()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((SLControlButton)Enum.Parse(typeof(SLControlButton), (string)((Button)sender).Tag));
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
            SLGlobalValues.PhoneNumber = fieldValues[0];
        }
    }
}

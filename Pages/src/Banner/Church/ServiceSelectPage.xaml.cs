using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Church.Helpers;

namespace Pages.Banner.Church
{
    /// <summary>Выбор храма (услуги) и суммы пожертвования</summary>
    public partial class ServiceSelectPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 6 };
        int activeField;

        public ServiceSelectPage()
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

        void Choice_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            switch ((string)button.Tag)
            {
                case "0": ChurchGlobalValues.ServiceID = "222g"; break;
                case "1": ChurchGlobalValues.ServiceID = "223g"; break;
                case "2": ChurchGlobalValues.ServiceID = "224g"; break;
                case "3": ChurchGlobalValues.ServiceID = "225g"; break;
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
            decimal summ;
            ChurchGlobalValues.PaymentSumm = decimal.TryParse(fieldValues[0], out summ) ? summ : 0;
        }
    }
}

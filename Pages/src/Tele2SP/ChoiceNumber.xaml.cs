using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Tele2SP.Helpers;
using Pages.Banner;

namespace Pages.Tele2SP
{
    /// <summary>Выбор номера SIM-карты и его цены</summary>
    public partial class ChoiceNumber : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 10 };
        int activeField;

        public ChoiceNumber()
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
                case "0": totalSumm = 150; break;
                case "1": totalSumm = 1000; break;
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
        }

        int totalSumm;

        /// <summary>Цена выбранного номера</summary>
        public int TotalSumm
        {
            get { return totalSumm; }
        }

        /// <summary>Выбранный номер</summary>
        public string NumberInfo
        {
            get { return fieldValues[0]; }
        }

        /// <summary>Номер введен полностью и выбрана цена</summary>
        public bool NextButtonIsActive
        {
            get { return fieldValues[0].Length == fieldLength[0] && totalSumm > 0; }
        }
    }
}

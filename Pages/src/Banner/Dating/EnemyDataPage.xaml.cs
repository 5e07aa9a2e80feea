using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Пол и возраст того, кого ищут</summary>
    public partial class EnemyDataPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "", "" };
        readonly int[] fieldLength = { 2, 2 };
        int activeField;

        public EnemyDataPage()
        {
            InitializeComponent();
            numberKeyboard.onKeyboardClick += Keyboard_Click;
            ShowFields();
            DatingGlobalValues.LastPage = DatingPage.EnterDataAboutFriendState;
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
                case "0": DatingGlobalValues.EnemySex = 1; break;
                case "1": DatingGlobalValues.EnemySex = 0; break;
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
            field1.Content = fieldValues[1] + (activeField == 1 ? "_" : "");
        }

        void StoreFields()
        {
            {
                int value;
                DatingGlobalValues.EnemyAgeFrom = int.TryParse(fieldValues[0], out value) ? value : (int?)null;
            }
            {
                int value;
                DatingGlobalValues.EnemyAgeTo = int.TryParse(fieldValues[1], out value) ? value : (int?)null;
            }
        }
    }
}

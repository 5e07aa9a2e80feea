using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Church.Helpers;

namespace Pages.Banner.Church
{
    /// <summary>Ввод имен для поминовения в храме выбранного региона</summary>
    public partial class NamesPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 300 };
        int activeField;

        public NamesPage(long region)
        {
            InitializeComponent();
            textKeyboard.IsRus = true;
            textKeyboard.KeyboardClick += Keyboard_Click;
            ShowFields();
            regionText.Text = Helper.RegionName(region);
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
            ChurchGlobalValues.Names = fieldValues[0];
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Инструкция службы знакомств</summary>
    public partial class InstructionPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public InstructionPage()
        {
            InitializeComponent();
            helpText.Text = "Заполните анкету, укажите телефон и оплатите услугу.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

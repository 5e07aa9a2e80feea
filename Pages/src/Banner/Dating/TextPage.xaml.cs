using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Условия службы знакомств</summary>
    public partial class TextPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public TextPage()
        {
            InitializeComponent();
            offerText.Text = "Анкета передается в службу знакомств, ответ придет на указанный телефон.";
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Начало анкеты знакомств</summary>
    public partial class MainPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public MainPage()
        {
            InitializeComponent();
            DatingGlobalValues.LastPage = DatingPage.MainPage;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Итог заявки в службу знакомств</summary>
    public partial class ConfirmPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public ConfirmPage()
        {
            InitializeComponent();
            DatingGlobalValues.LastPage = DatingPage.ConfirmPage;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

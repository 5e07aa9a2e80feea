using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using Pages.Banner.DalriBex.Helpers;

namespace Pages.Banner.DalriBex
{
    /// <summary>Итог заявки на кредит</summary>
    public partial class ConfirmPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public ConfirmPage()
        {
            InitializeComponent();
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

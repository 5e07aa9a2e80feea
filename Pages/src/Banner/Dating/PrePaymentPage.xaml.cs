using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.Dating.Helpers;

namespace Pages.Banner.Dating
{
    /// <summary>Переход к оплате услуги знакомств</summary>
    public partial class PrePaymentPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public PrePaymentPage()
        {
            InitializeComponent();
            DatingGlobalValues.LastPage = DatingPage.PrePayment;
        }

        void Control_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)Enum.Parse(typeof(ControlButton), (string)((Button)sender).Tag));
        }
    }
}

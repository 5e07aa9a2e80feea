using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.HomeCreditBank.Helpers;

namespace Pages.Banner.HomeCreditBank
{
    /// <summary>Переход к оплате заявки</summary>
    public partial class PrePaymentPage : Page
    {
        public event Action<ControlButton> onControlButtonClick;

        public PrePaymentPage()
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

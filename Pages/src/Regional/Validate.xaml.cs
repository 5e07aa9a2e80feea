using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.Regional
{
    /// <summary>
    /// Подтверждение номера и получателя (Regional_Validate)
    /// </summary>
    public partial class Validate : Page, INavigationPage, IValidateNumberPage, IDisposable
    {
        public Validate()
        {
            InitializeComponent();
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Back());
        }

        private void menuButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Menu());
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseNavigation(new UI.VELRELINNavigationButton_Next());
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }

        public void SetProvider(pelranix.MenuItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
        }

        public void Dispose()
        {
        }

        private Action<int> _onPromoButtonPresses;

        /// <summary>Кнопка события видна, когда на него подписались</summary>
        public event Action<int> onPromoButtonPresses
        {
            add
            {
                _onPromoButtonPresses += value;
                promoButton.Visibility = Visibility.Visible;
            }
            remove { _onPromoButtonPresses -= value; }
        }

        private void promoButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = _onPromoButtonPresses;
            if (handler != null)
                handler(1);
        }
    }
}

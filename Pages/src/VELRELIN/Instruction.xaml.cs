using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pages.VELRELIN
{
    /// <summary>
    /// Инструкция по оплате провайдера
    /// </summary>
    public partial class Instruction : Page, INavigationPage, IInstructionPage
    {
        public Instruction()
        {
            InitializeComponent();
            navigationPanel.PrepareView(UI.EnumPageType.Instruction);
            navigationPanel.onNavigationButtonClick += RaiseNavigation;
        }

        public event Action<UI.NavigationButton> onNavigationButtonClick;

        private void RaiseNavigation(UI.NavigationButton button)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public void SetProvider(pelranix.ProviderItem provider)
        {
            providerText.Text = provider != null ? provider.Label : string.Empty;
            infoText.Text = provider != null ? provider.TopText + Environment.NewLine + provider.BottomText : string.Empty;
        }

        public void SetNumber(string number)
        {
            numberText.Text = number;
        }
    }
}

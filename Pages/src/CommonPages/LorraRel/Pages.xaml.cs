using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using pelranix.LorraRel;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Провайдеры выбранной группы кошелька</summary>
    public partial class Pages : Page
    {
        public event Action onMenuButtonClick;

        public Pages()
        {
            InitializeComponent();
        }

        void Action_Click(object sender, RoutedEventArgs e)
        {
            Action handler = null;
            switch ((string)((Button)sender).Tag)
            {
                case "onMenuButtonClick": handler = onMenuButtonClick; break;
            }
            if (handler != null)
                handler();
        }

        public event Action<Provider> onSelectProvider;

        List<Provider> providers = new List<Provider>();

        /// <summary>Список провайдеров кнопками; нажатие выбирает провайдера</summary>
        public void SetProviders(List<Provider> items)
        {
            providers = items ?? new List<Provider>();
            providersPanel.Children.Clear();
            foreach (var provider in providers)
            {
                var button = new Button { Content = provider.ProviderName, Tag = provider, FontSize = 24, Margin = new Thickness(5), Padding = new Thickness(20, 10, 20, 10) };
                button.Click += (s, e) =>
                {
                    var handler = onSelectProvider;
                    if (handler != null)
                        handler((Provider)((Button)s).Tag);
                };
                providersPanel.Children.Add(button);
            }
        }
    }
}

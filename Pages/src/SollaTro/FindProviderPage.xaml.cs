using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Interaction logic for FindProviderPage.xaml
    /// </summary>
    public partial class FindProviderPage : NsiStatePage, IFindProviderPage, INavigationPage
    {
        /// <summary>
        /// Initialized with an empty delegate so raising the event never needs a null check, even
        /// with no subscribers.
        /// </summary>
        public event Action<string> onFilterChanged = delegate { };
        public FindProviderPage()
        {
            InitializeComponent();
            // Forwards the body control's filter text outward so the owning state sees every
            // keystroke through this page's own event.
            ControlBody.onFilterChanged += (o) => { onFilterChanged(o); };
            MenuButton.Tag = new SollaTroNavigationButton_Menu();
        }

        public event Action<NavigationButton> onNavigationButtonClick = delegate { };

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            onNavigationButtonClick((NavigationButton)MenuButton.Tag);
        }

        /// <summary>
        /// Найденные получатели кнопками; нажатие выбирает получателя. Поиск состояния идёт в
        /// своём потоке, поэтому список строится в потоке страницы.
        /// </summary>
        public override void SetProviders(List<MenuItem> providers)
        {
            base.SetProviders(providers);
            Pages.Tenge.Helpers.PageInput.OnPage(this, () =>
            {
                ItemsPanel.Children.Clear();
                if (providers == null)
                    return;
                foreach (var item in providers)
                {
                    var button = new Button { Content = item.Label, Tag = item, MinWidth = 260, Height = 80, Margin = new Thickness(5), FontSize = 22 };
                    button.Click += (o, e) => SelectItem((MenuItem)((Button)o).Tag);
                    ItemsPanel.Children.Add(button);
                }
            });
        }
    }
}

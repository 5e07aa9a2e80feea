using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Категории и популярные получатели SollaTro (SollaTroMain)
    /// </summary>
    public partial class MainPage : Page, IProviderPage, ISupportVisualizePage, INavigationPage
    {
        public MainPage()
        {
            InitializeComponent();
            MobileButton.Tag = new SollaTroControlButton_Mobile();
            CommunalButton.Tag = new SollaTroControlButton_Communal();
            TelevisionButton.Tag = new SollaTroControlButton_Television();
            BeautyButton.Tag = new SollaTroControlButton_Beauty();
            CouponButton.Tag = new SollaTroControlButton_Coupon();
            GameButton.Tag = new SollaTroControlButton_Game();
            BookmakerButton.Tag = new SollaTroControlButton_Bookmaker();
            InternetButton.Tag = new SollaTroControlButton_Internet();
            OtherButton.Tag = new SollaTroControlButton_Other();
            NavMenuButton.Tag = new SollaTroNavigationButton_Menu();
            NavFindProviderButton.Tag = new SollaTroNavigationButton_FindProvider();
            NavPrintCheckDuplicateButton.Tag = new SollaTroNavigationButton_PrintCheckDuplicate();
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        public event Action<ControlButton> onControlButtonClick;

        public event Action<MenuItem> onSelectItem;

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler((NavigationButton)((Button)sender).Tag);
        }

        private void ControlButton_Click(object sender, RoutedEventArgs e)
        {
            var handler = onControlButtonClick;
            if (handler != null)
                handler((ControlButton)((Button)sender).Tag);
        }

        private List<MenuItem> groups = new List<MenuItem>();
        private List<MenuItem> providers = new List<MenuItem>();

        /// <summary>Группы показываются кнопками категорий, здесь только хранятся</summary>
        public void SetGroups(List<MenuItem> groups)
        {
            this.groups = groups ?? new List<MenuItem>();
        }

        /// <summary>Популярные получатели под кнопками категорий</summary>
        public void SetProviders(List<MenuItem> providers)
        {
            this.providers = providers ?? new List<MenuItem>();
            ItemsPanel.Children.Clear();
            foreach (var item in this.providers)
            {
                var button = new Button { Content = item.Label, Tag = item, MinWidth = 240, Height = 70, Margin = new Thickness(5), FontSize = 20 };
                button.Click += Item_Click;
                ItemsPanel.Children.Add(button);
            }
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            var handler = onSelectItem;
            if (handler != null)
                handler((MenuItem)((Button)sender).Tag);
        }

        public void SetCallCenterPhone(string phone)
        {
            PhoneText.Text = string.IsNullOrEmpty(phone) ? string.Empty : "Служба поддержки: " + phone;
        }
    }
}

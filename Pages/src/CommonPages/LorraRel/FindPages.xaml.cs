using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using pelranix.LorraRel;
using Pages.Banner;

namespace Pages.CommonPages.LorraRel
{
    /// <summary>Поиск провайдера кошелька по названию</summary>
    public partial class FindPages : Page, IValnoRenServicePage, IValnoRenHomePage
    {
        public event Action onMenuButtonClick;

        readonly string[] fieldValues = { "" };
        readonly int[] fieldLength = { 30 };
        int activeField;

        public FindPages()
        {
            InitializeComponent();
            textKeyboard.IsRus = true;
            textKeyboard.KeyboardClick += Keyboard_Click;
            ShowFields();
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

        void Field_Click(object sender, RoutedEventArgs e)
        {
            activeField = int.Parse((string)((Button)sender).Tag);
            ShowFields();
        }

        void Keyboard_Click(string key)
        {
            fieldValues[activeField] = InputText.Apply(fieldValues[activeField], key, fieldLength[activeField]);
            ShowFields();
            StoreFields();
        }

        void ShowFields()
        {
            field0.Content = fieldValues[0] + (activeField == 0 ? "_" : "");
        }

        void StoreFields()
        {
            RaiseFilterChanged(fieldValues[0]);
        }

        public void SetWalletInfo(decimal balance, string phoneNumber)
        {
            walletText.Text = "Кошелек " + phoneNumber + ", баланс: " + balance;
        }

        public event Action<LorraRelGroup> onSelectGroup;

        /// <summary>Список групп кнопками; нажатие выбирает группу</summary>
        public void SetGroups(List<LorraRelGroup> groups)
        {
            groupsPanel.Children.Clear();
            if (groups == null)
                return;
            foreach (var group in groups)
            {
                var button = new Button { Content = group.GroupName, Tag = group, FontSize = 24, Margin = new Thickness(5), Padding = new Thickness(20, 10, 20, 10) };
                button.Click += (s, e) =>
                {
                    var handler = onSelectGroup;
                    if (handler != null)
                        handler((LorraRelGroup)((Button)s).Tag);
                };
                groupsPanel.Children.Add(button);
            }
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

        public event Action<string> onFilterChanged;

        void RaiseFilterChanged(string filter)
        {
            var handler = onFilterChanged;
            if (handler != null)
                handler(filter);
        }
    }
}

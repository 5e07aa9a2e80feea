using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Pages.Tenge.Helpers;
using UI;
using MenuItem = pelranix.MenuItem;

namespace Pages.SollaTro
{
    /// <summary>
    /// Казахтелеком, получатель 9001 (SollaTroIndividualProvider): оплата по номеру телефона
    /// (10 цифр, "phonenumber=...;") или по номеру счёта (до 15 цифр) с регионом обслуживания
    /// ("account=...;region=...;")
    /// </summary>
    public partial class KzTelecomPage : Page, INavigationPage, IEnterNumberPage, IDisposable
    {
        /// <summary>Регионы обслуживания и их коды</summary>
        static readonly KeyValuePair<string, string>[] Regions =
        {
            new KeyValuePair<string, string>("ГЦТ 'Астанателеком'", "1"),
            new KeyValuePair<string, string>("Карагандинская ОДТ", "2"),
            new KeyValuePair<string, string>("Актюбинская ОДТ", "3"),
            new KeyValuePair<string, string>("Атырауская ОДТ", "4"),
            new KeyValuePair<string, string>("Павлодарская ОДТ", "5"),
            new KeyValuePair<string, string>("ЮК ОДТ", "6"),
            new KeyValuePair<string, string>("Костанайская ОДТ", "8"),
            new KeyValuePair<string, string>("СК ОДТ", "9"),
            new KeyValuePair<string, string>("Акмолинская ОДТ", "10"),
            new KeyValuePair<string, string>("Мангистауская ОДТ", "11"),
            new KeyValuePair<string, string>("ВК ОДТ (Усть-Каменогорск)", "12"),
            new KeyValuePair<string, string>("ЗК ОДТ", "13"),
            new KeyValuePair<string, string>("Жамбылская ОДТ", "14"),
            new KeyValuePair<string, string>("Кызылординская ОДТ", "15"),
            new KeyValuePair<string, string>("Алматинская ОДТ", "16"),
            new KeyValuePair<string, string>("ГЦТ 'Алматытелеком'", "17"),
            new KeyValuePair<string, string>("ВК ОДТ (Семипалатинск)", "18")
        };

        private string number = string.Empty;
        private string region;

        public KzTelecomPage()
        {
            InitializeComponent();
            BackButton.Tag = new SollaTroNavigationButton_Back();
            NextButton.Tag = new SollaTroNavigationButton_Next();
            foreach (var pair in Regions)
                RegionsPanel.Children.Add(new RadioButton { Content = pair.Key, Tag = pair.Value, GroupName = "Region", FontSize = 22, Margin = new Thickness(8) });
            foreach (RadioButton button in RegionsPanel.Children)
                button.Checked += Region_Checked;
            Keyboard.onKeyboardClick += Keyboard_onKeyboardClick;
            ShowNext();
        }

        public event Action<NavigationButton> onNavigationButtonClick;

        public event Action onNumberEntered;

        private bool ByAccount
        {
            get { return AccountMode.IsChecked == true; }
        }

        /// <summary>Номер платежа по выбранному способу оплаты</summary>
        public string AccountNumber
        {
            get
            {
                return ByAccount
                    ? string.Format("account={0};region={1};", number, region)
                    : string.Format("phonenumber={0};", number);
            }
        }

        private bool IsComplete
        {
            get { return ByAccount ? number.Length > 0 && region != null : number.Length == 10; }
        }

        public void SetProvider(MenuItem provider)
        {
            ProviderText.Text = provider != null ? provider.Label : string.Empty;
        }

        private void Mode_Checked(object sender, RoutedEventArgs e)
        {
            if (RegionsPanel == null)
                return;
            number = string.Empty;
            NumberText.Text = " ";
            RegionsPanel.Visibility = ByAccount ? Visibility.Visible : Visibility.Collapsed;
            ShowNext();
        }

        private void Region_Checked(object sender, RoutedEventArgs e)
        {
            region = (string)((RadioButton)sender).Tag;
            ShowNext();
        }

        private void Keyboard_onKeyboardClick(string key)
        {
            number = PageInput.Apply(number, key, ByAccount ? 15 : 10);
            NumberText.Text = number.Length > 0 ? number : " ";
            ShowNext();
        }

        private void ShowNext()
        {
            NextButton.Visibility = IsComplete ? Visibility.Visible : Visibility.Hidden;
        }

        private void NavigationButton_Click(object sender, RoutedEventArgs e)
        {
            var button = (NavigationButton)((Button)sender).Tag;
            if (button is SollaTroNavigationButton_Next)
            {
                if (!IsComplete)
                    return;
                var entered = onNumberEntered;
                if (entered != null)
                    entered();
            }
            var handler = onNavigationButtonClick;
            if (handler != null)
                handler(button);
        }

        public void Dispose()
        {
            Keyboard.onKeyboardClick -= Keyboard_onKeyboardClick;
            Keyboard.Dispose();
        }
    }
}

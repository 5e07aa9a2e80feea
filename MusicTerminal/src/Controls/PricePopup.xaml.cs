/*
 * Builds a popup listing tariffs as priced rows, each with a buy button that is enabled only while
 * the player's balance covers its price. The constructor lays out one grid row per tariff and
 * subscribes to the shared player's BalanceChanged, so button states are re-evaluated whenever the
 * balance moves. Show runs the same check before making the popup visible. Clicking a button
 * passes the tariff stored in its DataContext to the player's BuyTariff and hides the popup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Controls
{
    /// <summary>
    /// Interaction logic for PricePopup.xaml
    /// </summary>
    public partial class PricePopup : UserControl
    {
        MusicTerminal.MusicTerminalPlayer musicTerminalPlayer;

        /// <summary>
        /// Kept so EnableBuyButtons can revisit every button created in the constructor.
        /// </summary>
        List<Button> buyButtons;

        public PricePopup(List<MusicTerminal.Tariff> tariffs)
        {
            InitializeComponent();
            buyButtons = new List<Button>();

            musicTerminalPlayer = MusicTerminal.MusicTerminalPlayer.Instance;

            // Column 0 stretches for the description row; column 1 sizes itself to the buy button.
            tariffsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            tariffsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0, GridUnitType.Auto) });

            // A row of dots placed between the description and the price; trimming with an
            // ellipsis lets it shrink to whatever width is left.
            string a = "...........................................................................................";
            int i = 0;
            foreach (MusicTerminal.Tariff t in tariffs)
            {
                string time = string.Empty;
                // Builds the duration text: Hours 1 and Minutes 30 give "1 ч. 30 мин.", while
                // Hours 2 and Minutes 0 give "2 ч. ", which is trimmed for the label but not for
                // the button.
                if (t.Hours != 0) time += t.Hours + " ч. ";
                if (t.Minutes != 0) time += t.Minutes + " мин.";
                TextBlock label = new TextBlock() { Text = time.Trim() + " заказов музыки" };
                TextBlock labelSeparator = new TextBlock() { Text = a, TextTrimming = TextTrimming.CharacterEllipsis };
                string price = String.Format("{0} р.", t.Price);
                TextBlock labelPrice = new TextBlock() { Text = price };
                DockPanel dock = new DockPanel() { LastChildFill = true };
                dock.Children.Add(label);
                dock.Children.Add(labelPrice);
                // The separator is added last so that, with LastChildFill, it takes the space
                // between the left-docked label and the right-docked price.
                dock.Children.Add(labelSeparator);
                DockPanel.SetDock(label, Dock.Left);
                DockPanel.SetDock(labelPrice, Dock.Right);
                // Row index i follows the order of the tariffs, so each dock and its button share
                // row i.
                tariffsGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(75, GridUnitType.Pixel) });
                tariffsGrid.Children.Add(dock);
                Grid.SetRow(dock, i);

                // Кнопка
                Button button = new Button();
                button.Content = "Заказать " + time;
                // The tariff rides on the button so the click handler and EnableBuyButtons can
                // recover it without a separate lookup.
                button.DataContext = t;
                button.Click += buyButton_Click;
                buyButtons.Add(button);

                tariffsGrid.Children.Add(button);
                Grid.SetRow(button, i);
                Grid.SetColumn(button, 1);
                i++;
            }
            musicTerminalPlayer.BalanceChanged += MusicTerminalPlayer_BalanceChanged;
        }

        void MusicTerminalPlayer_BalanceChanged()
        {
            EnableBuyButtons();
        }

        void buyButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                MusicTerminal.Tariff t = button.DataContext as MusicTerminal.Tariff;
                if (t != null)
                {
                    musicTerminalPlayer.BuyTariff(t);
                }
            }
            // The popup is hidden after any click, whether or not a tariff was found on the
            // button.
            messageGrid.Visibility = Visibility.Hidden;
        }

        public void Show()
        {
            // Button states are refreshed before the popup appears, so what is shown reflects the
            // current balance.
            EnableBuyButtons();
            messageGrid.Visibility = Visibility.Visible;
        }

        private void EnableBuyButtons()
        {
            foreach (var b in buyButtons)
            {
                MusicTerminal.Tariff t = b.DataContext as MusicTerminal.Tariff;
                // A tariff counts as affordable when its price does not exceed the balance; a
                // price of 100 with a balance of 100 enables the button.
                if (t.Price <= musicTerminalPlayer.Balance)
                {
                    b.IsEnabled = true;
                }
                else
                {
                    b.IsEnabled = false;
                }
            }
        }

        private void TariffsGrid_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            messageGrid.Visibility = Visibility.Hidden;
        }

        private void CloseBtn_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            messageGrid.Visibility = Visibility.Hidden;
        }
    }
}

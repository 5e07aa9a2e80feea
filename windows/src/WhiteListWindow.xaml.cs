/*
 * A WPF window for viewing, adding and removing phone-number entries in the whitelist held by
 * BlackAndWhiteLists. The list box is rebuilt from the first column of the WhiteList table when
 * the window loads and after each add or delete. Data is saved when the window closes. Numbers can
 * be typed or entered with an on-screen keyboard, and both paths cap the entry at 12 characters.
 */
using System.Windows;
using System.Windows.Controls;
using pelranix;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Input;
using devices;
using Microsoft.Win32;
using UI;
using System.Text.RegularExpressions;
using System.Media;

namespace windows
{
    /// <summary>
    /// Interaction logic for WhiteListWindow.xaml
    /// </summary>
    public partial class WhiteListWindow : Window
    {
        int PrevI = 1;
        private int row;

        readonly Color lineColor = Color.FromRgb(170, 170, 170);
        readonly Color selectionColor = Color.FromRgb(185, 210, 255);
       
        public WhiteListWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillListBox();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. The selected item is the string
            // FillListBox put there, so it is passed back as the number to delete.
            if (WhiteList.SelectedIndex != -1)
            {
                string PhoneNumber = WhiteList.SelectedItem.ToString();
                BlackAndWhiteLists.DeleteFromWhiteList(PhoneNumber);
                FillListBox();
            }
            else
                MessageBox.Show("Выберите, пожалуйста, аккаунт!", "Проверьте данные!");
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // A number is added only if it is in neither list, is non-empty and is at most 12
            // characters long. The checks run in that order, so duplicates are reported before the
            // length check.
            if (!BlackAndWhiteLists.ExistsInWhiteList(PhoneText.Text))
            {
                if (!BlackAndWhiteLists.ExistsInBlackList(PhoneText.Text))
                {
                    if (PhoneText.Text != string.Empty && PhoneText.Text.Length <= 12)
                    {
                        BlackAndWhiteLists.AddToWhiteList(PhoneText.Text, "");
                        FillListBox();
                        PhoneText.Text = "";
                    }
                    else
                        MessageBox.Show("Ввведите, пожалуйста, аккаунт!", "Проверьте данные!");
                }
                else
                    MessageBox.Show("Данный аккаунт уже существует в черном списке!", "Проверьте данные!");
            }
            else
                MessageBox.Show("Данный аккаунт уже существует в белом списке!", "Проверьте данные!");
        }
       
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Changes are written only here, so edits made in this window persist once it closes.
            BlackAndWhiteLists.SaveData();
        }

        private void FillListBox()
        {
            // Clearing first keeps repeated refills from duplicating entries.
            WhiteList.Items.Clear();
            foreach (System.Data.DataRow row in BlackAndWhiteLists.WhiteList.Rows)
            {
                WhiteList.Items.Add(row[0].ToString());
            }
        }

        #region Keyboard

        private void nKeyboard_onKeyboardClick(string key)
        {
            // Appends the key only when it starts with a digit and the field holds fewer than 12
            // characters, then moves the caret to the end.
            if (PhoneText.Text.Length < 12 && char.IsDigit(key[0]))
            {
                PhoneText.Text += key;
                PhoneText.SelectionStart = PhoneText.Text.Length;
            }
        }

        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PhoneText.Text.Length > 0)
            {
                // Drops the last character, e.g. "1234" becomes "123".
                PhoneText.Text = PhoneText.Text.Substring(0, PhoneText.Text.Length - 1);
                PhoneText.SelectionStart = PhoneText.Text.Length;
            }
        }

        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters other than digits, '.' and '-', so "12-3" is allowed
            // and "12a" is not.
            Regex regex = new Regex("[^0-9.-]+"); 
            return !regex.IsMatch(text);
        }

       
        private void PhoneText_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Setting Handled to true blocks the typed text, so input stops once 12 characters are
            // present.
            if (IsTextAllowed(e.Text) && PhoneText.Text.Length < 12)
                e.Handled = false;
            else
                e.Handled = true;
        }

        #endregion

    }
}

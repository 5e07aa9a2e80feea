/*
 * Lets a user view, add and remove black-list entries held by pelranix.BlackAndWhiteLists, shown
 * in the WhiteList list box. Each add or delete goes through that shared store and then rebuilds
 * the list box from the BlackList rows. The store is saved only when the window closes. Phone
 * input is capped at 12 characters. Characters come from the keyboard, filtered on text input, or
 * from an on-screen keyboard handler that accepts digits only. A backspace button trims the last
 * character.
 */
using System.Windows;
using System.Windows.Media;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для BlackListWindow.xaml
    /// </summary>
    public partial class BlackListWindow : Window
    {
        int row = 0;
        private int PrevI = 1;
        readonly Color lineColor = Color.FromRgb(170, 170, 170);
        readonly Color selectionColor = Color.FromRgb(185, 210, 255);
        public BlackListWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Обработчик события загрузки окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillListBox();
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку Выход
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку Удалить
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Otherwise the selected item is one of
            // the strings built by FillListBox, and that string is passed on as the code to
            // delete.
            if (WhiteList.SelectedIndex != -1)
            {
                string code = WhiteList.SelectedItem.ToString();
                pelranix.BlackAndWhiteLists.DeleteFromBlackList(code);
                FillListBox();
            }
            else
            {
                MessageBox.Show("Выберите, пожалуйста, аккаунт!", "Проверьте данные!");
            }
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку Добавить
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order: the white list, the black list, then non-empty and at most
            // 12 characters. The first failing check shows its message, and nothing is added.
            if (!pelranix.BlackAndWhiteLists.ExistsInWhiteList(PhoneText.Text))
            {
                if (!pelranix.BlackAndWhiteLists.ExistsInBlackList(PhoneText.Text))
                {
                    if (PhoneText.Text != string.Empty && PhoneText.Text.Length <= 12)
                    {
                        // The list box is refreshed and the input cleared only after a successful
                        // add, so a rejected entry stays editable.
                        pelranix.BlackAndWhiteLists.AddToBlackList(PhoneText.Text, "");
                        FillListBox();
                        PhoneText.Text = "";
                    }

                    else
                    {
                        MessageBox.Show("Ввведите, пожалуйста, аккаунт!", "Проверьте данные!");
                    }
                }

                else
                {
                    MessageBox.Show("Данный аккаунт уже существует в черном списке!", "Проверьте данные!");
                }
            }

            else
            {
                MessageBox.Show("Данный аккаунт уже существует в белом списке!", "Проверьте данные!");
            }
        }

        /// <summary>
        /// Обработчик события закрытия окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing is never cancelled here. Every close, whichever way it happens, writes the
            // lists through SaveData.
            pelranix.BlackAndWhiteLists.SaveData();
        }

        /// <summary>
        /// Заполняем лист бок данными
        /// </summary>
        private void FillListBox()
        {
            // Clearing first stops the rebuilt list from repeating entries. Only column 0 of each
            // BlackList row is shown.
            WhiteList.Items.Clear();

            foreach (System.Data.DataRow item in pelranix.BlackAndWhiteLists.BlackList.Rows)
            {
                WhiteList.Items.Add(item[0].ToString());
            }
        }

        private static bool IsTextAllowed(string text)
        {
            // The pattern matches any run of characters other than digits, dots and minus signs.
            // Text passes only when there is no such run: "12-3" passes, "12a" fails, and an empty
            // string passes.
            Regex regex = new Regex("[^0-9.-]+"); // regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Обработчик события обработки нажатия клавиатуры
        /// </summary>
        /// <param name="key"></param>
        private void nKeyboard_onKeyboardClick(string key)
        {
            // The length is checked before appending, so the on-screen keyboard stops at 12
            // characters. Only the key's first character is tested as a digit, so non-digit keys
            // are ignored.
            if (PhoneText.Text.Length < 12)
            {
                if (char.IsDigit(key[0]))
                {
                    PhoneText.Text += key;
                    PhoneText.SelectionStart = PhoneText.Text.Length;
                }
            }
        }
        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PhoneText.Text.Length != 0)
            {
                // Removes the last character and moves the caret to the end, so further input
                // appends.
                PhoneText.Text = PhoneText.Text.Substring(0, PhoneText.Text.Length - 1);
                PhoneText.SelectionStart = PhoneText.Text.Length;
            }
        }

        private void PhoneText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Unlike the on-screen keyboard, typed input may include dots and minus signs. Setting
            // Handled to true rejects the text, which happens once the box already holds 12
            // characters.
            if (IsTextAllowed(e.Text) && PhoneText.Text.Length < 12)
                e.Handled = false;
            else
                e.Handled = true;
        }

    }
}

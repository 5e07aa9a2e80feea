/*
 * Collects a terminal number, a user name and a password with its confirmation, typed either on a
 * physical keyboard or on an on-screen keyboard whose clicks go to whichever of the four fields
 * has focus. The on-screen key and backspace handlers edit the focused control directly, move its
 * caret to the end, and copy the new value into a matching string field. On the button click, all
 * four fields must be non-empty and the two passwords must match. Only then is PersonData.SaveData
 * called with the name, the password, the number parsed as Int64, an MD5 of the password and a
 * value from GetRandomBigPassword, after which the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;
using System.Text.RegularExpressions;
using UI.Controls;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для PersonDataWindow.xaml
    /// </summary>
    public partial class PersonDataWindow : Window
    {
        /// <summary>
        /// Copies of the four inputs; the handlers in this class refresh them only after on-screen
        /// keys and backspace, and the save path reads the controls themselves.
        /// </summary>
        private string NumberTerminalString = string.Empty;
        private string NameUserString = string.Empty;
        private string PasswordString = string.Empty;
        private string PasswordConfirmString = string.Empty;

        public PersonDataWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fails as soon as the text holds any non-digit, so "42" passes and "4a" fails; an empty
        /// string has nothing to match and passes.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex regex = new Regex("[^0-9]+");
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Marking the event handled drops the typed text, so physical typing into the terminal
        /// field accepts digits only.
        /// </summary>
        private void NumberTerminalText_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text);

        }

        /// <summary>
        /// Only the terminal number is limited: a key is added while the field holds fewer than 7
        /// characters and the key starts with a digit, so "123456" takes one more digit and then
        /// nothing. key[0] is read whenever the field is shorter than 7, so key must not be empty
        /// then.
        /// </summary>
        private void nKeyboard_onKeyboardClick(string key)
        {



            if (this.NumberTerminalText.IsFocused == true)
            {

                if (this.NumberTerminalText.Text.Length < 7 && char.IsDigit(key[0]))
                {
                    this.NumberTerminalText.Text += key;
                    // Moving SelectionStart to the end keeps the caret after the appended key.
                    this.NumberTerminalText.SelectionStart = this.NumberTerminalText.Text.Length;
                }
                // The copy is refreshed even when the key was rejected.
                this.NumberTerminalString = this.NumberTerminalText.Text;
            }

            if (this.NameUserText.IsFocused == true)
            {
                this.NameUserText.Text += key;
                this.NameUserText.SelectionStart = this.NameUserText.Text.Length;
                this.NameUserString = this.NameUserText.Text;
            }

            if (this.PasswordText.IsFocused == true)
            {
                this.PasswordText.Password += key;
                // PasswordBox has no public caret property, so SetSelection moves the caret to the
                // end through reflection.
                this.SetSelection(this.PasswordText, this.PasswordText.Password.Length, 0);
                this.PasswordString = this.PasswordText.Password;
            }

            if (this.PasswordConfirmText.IsFocused == true)
            {
                this.PasswordConfirmText.Password += key;
                this.SetSelection(this.PasswordConfirmText, this.PasswordConfirmText.Password.Length, 0);
                this.PasswordConfirmString = this.PasswordConfirmText.Password;
            }

        }


        /// <summary>
        /// Removes the last character of the focused field; an empty field is left alone, so
        /// Substring never gets a length of -1.
        /// </summary>
        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.NumberTerminalText.IsFocused == true)
            {

                if (this.NumberTerminalText.Text.Length != 0)
                {
                    this.NumberTerminalText.Text =
                        this.NumberTerminalText.Text.Substring(0, this.NumberTerminalText.Text.Length - 1);
                    this.NumberTerminalText.SelectionStart = this.NumberTerminalText.Text.Length;
                    this.NumberTerminalString = this.NumberTerminalText.Text;
                }

            }


            if (this.NameUserText.IsFocused == true)
            {
                if (this.NameUserText.Text.Length != 0)
                {
                    this.NameUserText.Text =
                        this.NameUserText.Text.Substring(0, this.NameUserText.Text.Length - 1);
                    this.NameUserText.SelectionStart = this.NameUserText.Text.Length;
                    this.NameUserString = this.NameUserText.Text;
                }
            }

            if (this.PasswordText.IsFocused == true)
            {
                if (this.PasswordText.Password.Length != 0)
                {
                    this.PasswordText.Password =
                        this.PasswordText.Password.Substring(0, this.PasswordText.Password.Length - 1);
                    this.SetSelection(this.PasswordText, this.PasswordText.Password.Length, 0);
                    this.PasswordString = this.PasswordText.Password;
                }
            }

            if (this.PasswordConfirmText.IsFocused == true)
            {
                if (this.PasswordConfirmText.Password.Length != 0)
                {
                    this.PasswordConfirmText.Password =
                        this.PasswordConfirmText.Password.Substring(0, this.PasswordConfirmText.Password.Length - 1);
                    this.SetSelection(this.PasswordConfirmText, this.PasswordConfirmText.Password.Length, 0);
                    this.PasswordConfirmString = this.PasswordConfirmText.Password;
                }
            }
        }


        /// <summary>
        /// Calls the PasswordBox's non-public instance method Select(start, length) by reflection,
        /// placing the caret at start with length characters selected.
        /// </summary>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            passwordBox.GetType()
                       .GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                       .Invoke(passwordBox, new object[] { start, length });
        }

        /// <summary>
        /// True when any of the four inputs is null or empty; a field holding only spaces counts as
        /// filled.
        /// </summary>
        private bool IsTextBlockEmpty()
        {

            if (string.IsNullOrEmpty(this.NameUserText.Text) || string.IsNullOrEmpty(this.NumberTerminalText.Text) || string.IsNullOrEmpty(this.PasswordText.Password)
                || string.IsNullOrEmpty(this.PasswordConfirmText.Password))
            {
                return true;
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// An empty field or mismatched passwords each show a message and keep the window open with
        /// its input intact.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.IsTextBlockEmpty() == false)
            {
                if (this.PasswordText.Password == this.PasswordConfirmText.Password)
                {
                    // The password is passed both as typed and as its MD5 hash, and the terminal
                    // text is converted to Int64.
                    PersonData.SaveData(this.NameUserText.Text, this.PasswordText.Password, Convert.ToInt64(this.NumberTerminalText.Text),
                        ClientServer.Security.Get_MD5(this.PasswordText.Password), ClientServer.Security.GetRandomBigPassword());
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Пароль и подтверждение пароля не совпадают!");
                }
            }
            else
            {
                MessageBox.Show("Заполните, пожалуйста, поля ввода!");
            }
        }



    }






}

/*
 * Runs a sign-up form that collects a phone number, a user name, a password and its confirmation,
 * then saves them. Input comes from the physical keyboard or from an on-screen keypad. A keypad
 * key is appended to whichever field has focus, and the backspace handler removes that field's
 * last character. After each edit, the field's current value is copied into the matching private
 * string. On submit, the form checks that all four fields are filled and that the passwords match,
 * formats the phone number, passes the data to TerminalData.SaveData and closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для TerminalDataWindow.xaml
    /// </summary>
    public partial class TerminalDataWindow : Window
    {
        private string PhoneNumberString = String.Empty;
        private string NameUserString = String.Empty;
        private string PasswordString = String.Empty;
        private string PasswordConfirmString = String.Empty;
        /// <summary>
        /// Keypad input into the phone field stops at this many characters; the constructor raises
        /// it to 11 for one country.
        /// </summary>
        private int MaxPhoneNumber = 10; // максимальное число символов номера

        public TerminalDataWindow()
        {
            InitializeComponent();

            //установить максимальную длину номера телефона для Ekaterinburg
            if (Pages.GlobalApp.CurrentCountry == ClientServer.Country.Ekaterinburg) {
                // The TextBox limit and the keypad limit are set together, so typed and keypad
                // input share the same cap of 11.
                PhoneNumberText.MaxLength = MaxPhoneNumber = 11;
            }
        }

        private static bool IsTextAllowed(string text)
        {
            // Matches any run of characters other than digits, dot and hyphen, so "7", "." and "-"
            // pass and "a" is rejected; an empty string has no match and passes.
            var regex = new System.Text.RegularExpressions.Regex("[^0-9.-]+");
            return !regex.IsMatch(text);
        }

        private void PhoneNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            // Setting Handled to true cancels the typed text, so only allowed characters reach the
            // phone field.
            e.Handled = !IsTextAllowed(e.Text);
        }

        private void nKeyboard_onKeyboardClick( string key ) {
            // Only a field that currently has focus changes; the other fields accept the key text
            // unfiltered.
            if( PhoneNumberText.IsFocused ) {
                // Only the first character of key is checked for a digit. With the cap at 10 and
                // ten digits already entered, further keys leave the text unchanged.
                if (PhoneNumberText.Text.Length < MaxPhoneNumber && char.IsDigit(key[0]))
                {
                    this.PhoneNumberText.Text += key;
                    // Moves the caret to the end so the next appended character follows the last
                    // one.
                    this.PhoneNumberText.SelectionStart = this.PhoneNumberText.Text.Length;
                }

                PhoneNumberString = this.PhoneNumberText.Text;
            }

            if( NameUserText.IsFocused ) {
                this.NameUserText.Text += key;
                this.NameUserText.SelectionStart = this.NameUserText.Text.Length;
                NameUserString = this.NameUserText.Text;
            }

            if( PasswordText.IsFocused ) {
                this.PasswordText.Password += key;
                // PasswordBox has no public caret property, so SetSelection places the caret after
                // the last character.
                this.SetSelection( this.PasswordText, PasswordText.Password.Length, 0 );
                PasswordString = this.PasswordText.Password;
            }

            if( PasswordConfirmText.IsFocused ) {
                this.PasswordConfirmText.Password += key;
                this.SetSelection( this.PasswordConfirmText, PasswordConfirmText.Password.Length, 0 );
                PasswordConfirmString = this.PasswordConfirmText.Password;
            }
        }

        private void backSpaceBtn_PreviewMouseDown( object sender, MouseButtonEventArgs e ) {
            // The length test keeps Substring from being called with a length of -1 on an empty
            // field.
            if( PhoneNumberText.IsFocused && PhoneNumberText.Text.Length != 0 ) {
                    this.PhoneNumberText.Text = this.PhoneNumberText.Text.Substring(0, this.PhoneNumberText.Text.Length - 1);
                    this.PhoneNumberText.SelectionStart = this.PhoneNumberText.Text.Length;
                    PhoneNumberString = this.PhoneNumberText.Text;
            }

            if( NameUserText.IsFocused && NameUserText.Text.Length != 0 ) {
                this.NameUserText.Text = this.NameUserText.Text.Substring( 0, this.NameUserText.Text.Length - 1 );
                this.NameUserText.SelectionStart = this.NameUserText.Text.Length;
                NameUserString = this.NameUserText.Text;
            }

            if( PasswordText.IsFocused && PasswordText.Password.Length != 0 ) {
                this.PasswordText.Password = this.PasswordText.Password.Substring( 0, this.PasswordText.Password.Length - 1 );
                this.SetSelection( this.PasswordText, PasswordText.Password.Length, 0 );
                PasswordString = this.PasswordText.Password;
            }

            if( PasswordConfirmText.IsFocused && PasswordConfirmText.Password.Length != 0 ) {
                this.PasswordConfirmText.Password = this.PasswordConfirmText.Password.Substring( 0, this.PasswordConfirmText .Password.Length - 1 );
                this.SetSelection( this.PasswordConfirmText, PasswordConfirmText.Password.Length, 0 );
                PasswordConfirmString = this.PasswordConfirmText.Password;
            }
        }

        private void SetSelection( System.Windows.Controls.PasswordBox passwordBox, int start, int length ) {
            // Finds the non-public instance method "Select" by reflection and calls it with start
            // and length; if no such method exists, GetMethod returns null and the call throws.
            passwordBox.GetType().GetMethod( "Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).Invoke( passwordBox, new object[] { start, length } );
        }

        private bool IsTextBlockEmpty() {
            // Returns true if any one of the four fields is empty.
            if( string.IsNullOrEmpty( PhoneNumberText.Text ) || string.IsNullOrEmpty( NameUserText.Text ) || string.IsNullOrEmpty( PasswordText.Password ) || string.IsNullOrEmpty( PasswordConfirmText.Password ) ) {
                return true;
            }
            return false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if( !this.IsTextBlockEmpty() ) {
                // An exact, case-sensitive string comparison, so "Abc" and "abc" do not match.
                if(PasswordText.Password == PasswordConfirmText.Password ) {
                    var PhoneNumberb = AccountNumber( PhoneNumberText.Text );
                    pelranix.TerminalData.SaveData( pelranix.PersonData.Data.Terminal_id, 0, 0, 0.00m, 0.00m, PhoneNumberb, PasswordText.Password, false, NameUserText.Text, false );
                    this.Close();
                } else {
                    MessageBox.Show( "Пароль и подтверждение пароля не совпадают!" );
                }
            } else {
                MessageBox.Show( "Заполните, пожалуйста, поля ввода!" );
            }
        }

        /// <summary>
        /// Возвращает номер телефона в виде (000)000-00-00
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public string AccountNumber( string number ) {
            if(this.PhoneNumberText.Text.Length != 10) {
                return this.PhoneNumberText.Text;
            }
            // The length check reads PhoneNumberText.Text rather than the number argument. Only a
            // 10-character value is formatted: "9121234567" becomes "(912)123-45-67". An 11-digit
            // value is returned unchanged.
            return "(" + number.Substring( 0, 3 ) + ")" + number.Substring( 3, 3 ) + "-" + number.Substring( 6, 2 ) + "-" + number.Substring( 8, 2 );
        }
    }
}

/*
 * Collects old and new terminal number, login and password through text boxes, password boxes and
 * an on-screen keyboard, then rewrites the stored person and terminal records. Keyboard clicks and
 * the backspace button edit whichever field has focus and move the caret to its end. On
 * confirmation, the old values must match PersonData.Data and the new password must match its
 * confirmation; then PersonData is saved, followed by TerminalData with its current values
 * re-passed. A static flag records success for code that opened the window.
 */
namespace windows {
    using System;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using pelranix;
    
    
    /// <summary>
    /// Логика взаимодействия для PersonDataChangeWindow.xaml    
    /// </summary>
    public partial class PersonDataChangeWindow : System.Windows.Window {       

        /// <summary>
        /// Set to true only after a successful save in Button_Click; static, so it is shared by
        /// every instance and is not reset here or when the window is cancelled.
        /// </summary>
        public static bool isPersonDataCheched = false;

        /// <summary>
        /// The pattern matches any run of characters other than digits, dot and hyphen, so "12.3-4"
        /// is allowed and "1a" is rejected; an empty string has no match and counts as allowed.
        /// </summary>
        private static bool IsTextAllowed(string text) {
            Regex regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
            return !regex.IsMatch(text);
        }

        /// <summary>
        /// Marking the event handled stops the rejected text from reaching the box; text added by
        /// the on-screen keyboard does not pass through this check.
        /// </summary>
        private void PhoneNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !IsTextAllowed(e.Text);
        }

        /// <summary>
        /// Appends the clicked key to the focused field. Terminal number fields take only digits
        /// and stop at 7 characters, so with "1234567" a further digit is ignored. Login and
        /// password fields take any key.
        /// </summary>
        private void nKeyboard_onKeyboardClick(string key) {

            if (OldTerminalNumberText.IsFocused && OldTerminalNumberText.Text.Length < 7 && Char.IsDigit(key[0])) {
                OldTerminalNumberText.Text += key;
                // Moves the caret past the appended character so the next key lands at the end.
                OldTerminalNumberText.SelectionStart = this.OldTerminalNumberText.Text.Length;
            }

            if (OldLoginText.IsFocused) {
                OldLoginText.Text += key;
                OldLoginText.SelectionStart = this.OldLoginText.Text.Length; 
            }

            if (OldPasswordText.IsFocused) {
                OldPasswordText.Password += key;
                // PasswordBox exposes no public caret position, so the caret is moved through
                // SetSelection instead.
                SetSelection(OldPasswordText, OldPasswordText.Password.Length, 0);
            }

            if (NewTerminalNumberText.IsFocused && NewTerminalNumberText.Text.Length < 7 && Char.IsDigit(key[0])) {
                NewTerminalNumberText.Text += key;
                NewTerminalNumberText.SelectionStart = this.NewTerminalNumberText.Text.Length;
            }

            if (NewLoginText.IsFocused) {
                NewLoginText.Text += key;
                NewLoginText.SelectionStart = this.NewLoginText.Text.Length;
            }

            if (NewPasswordText.IsFocused) {
                NewPasswordText.Password += key;
                SetSelection(NewPasswordText, NewPasswordText.Password.Length, 0);
            }

            if (PasswordConfirmText.IsFocused) {
                PasswordConfirmText.Password += key; 
                SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
            }                        
        }

        /// <summary>
        /// Removes the last character of the focused field; the length check leaves an already
        /// empty field unchanged instead of calling Substring with a negative length.
        /// </summary>
        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (OldTerminalNumberText.IsFocused && OldTerminalNumberText.Text.Length != 0) {
                OldTerminalNumberText.Text = OldTerminalNumberText.Text.Substring(0, OldTerminalNumberText.Text.Length - 1);
                OldTerminalNumberText.SelectionStart = this.OldTerminalNumberText.Text.Length;
            }

            if (NewTerminalNumberText.IsFocused && NewTerminalNumberText.Text.Length != 0) {
                NewTerminalNumberText.Text = NewTerminalNumberText.Text.Substring(0, NewTerminalNumberText.Text.Length - 1);
                NewTerminalNumberText.SelectionStart = this.NewTerminalNumberText.Text.Length;
            }

            if (OldLoginText.IsFocused && OldLoginText.Text.Length != 0) {
                OldLoginText.Text = OldLoginText.Text.Substring(0, OldLoginText.Text.Length - 1);
                OldLoginText.SelectionStart = this.OldLoginText.Text.Length;
            }

            if (NewLoginText.IsFocused && NewLoginText.Text.Length != 0) {
                NewLoginText.Text = NewLoginText.Text.Substring(0, NewLoginText.Text.Length - 1);
                NewLoginText.SelectionStart = this.NewLoginText.Text.Length;
            }

            if (OldPasswordText.IsFocused && OldPasswordText.Password.Length != 0) {
                OldPasswordText.Password = OldPasswordText.Password.Substring(0, OldPasswordText.Password.Length - 1);
                SetSelection(OldPasswordText, OldPasswordText.Password.Length, 0);
            }

            if (NewPasswordText.IsFocused && NewPasswordText.Password.Length != 0) {
                NewPasswordText.Password = NewPasswordText.Password.Substring(0, NewPasswordText.Password.Length - 1);
                SetSelection(NewPasswordText, NewPasswordText.Password.Length, 0);
            }

            if (PasswordConfirmText.IsFocused && PasswordConfirmText.Password.Length != 0) {
                PasswordConfirmText.Password = PasswordConfirmText.Password.Substring(0, PasswordConfirmText.Password.Length - 1);
                SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
            }
        }

        /// <summary>
        /// Calls the PasswordBox's non-public instance method "Select" by reflection with (start,
        /// length); a length of 0 places the caret at start without selecting text.
        /// </summary>
        private void SetSelection(PasswordBox passwordBox, int start, int length) {
            passwordBox.GetType().GetMethod("Select", 
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }

        
        public PersonDataChangeWindow() {
            // Loads the XAML and binds the named fields that every handler below reads.
            this.InitializeComponent();
        }

        /// <summary>
        /// True if any of the seven fields is empty; Button_Click does nothing but show a prompt in
        /// that case.
        /// </summary>
        private bool IsTextBlockEmpty() {
            if (string.IsNullOrEmpty(OldTerminalNumberText.Text) || string.IsNullOrEmpty(OldLoginText.Text) || string.IsNullOrEmpty(OldPasswordText.Password)
                || string.IsNullOrEmpty(NewTerminalNumberText.Text) || string.IsNullOrEmpty(NewLoginText.Text) || string.IsNullOrEmpty(NewPasswordText.Password)
                || string.IsNullOrEmpty(PasswordConfirmText.Password))
                return true;
            
            return false;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            if (!IsTextBlockEmpty()) {
                long oldTerminalId;
                // The && chain parses the old terminal number before comparing it, so non-numeric
                // text fails the match. Leading zeros still match, because "0012" parses to 12.
                if (long.TryParse(OldTerminalNumberText.Text, out oldTerminalId) && PersonData.Data.Terminal_id == oldTerminalId && PersonData.Data.Login == OldLoginText.Text && PersonData.Data.Password == OldPasswordText.Password) {
                    long newTerminalId;
                    // An unparsable new terminal number such as "12a" stops here, before anything
                    // is saved.
                    if (!long.TryParse(NewTerminalNumberText.Text, out newTerminalId)) {
                        MessageBox.Show("Введен не верный номер терминала");
                        return;
                    }
                    if (NewPasswordText.Password == PasswordConfirmText.Password) {
                        // The new password is passed both in plain form and as this MD5 hash,
                        // together with a freshly generated random password, to
                        // PersonData.SaveData.
                        string string_MD5_Password = ClientServer.Security.Get_MD5(NewPasswordText.Password); //Создаем MD5 хэш пароля получеменного при ввод в клавиатуру
                        string bigConfirmPassword = ClientServer.Security.GetRandomBigPassword();

                        pelranix.PersonData.SaveData(NewLoginText.Text, NewPasswordText.Password, newTerminalId, //Сохраняем новый Login, Password, Терминал ид
                                                   string_MD5_Password, bigConfirmPassword);                        

                        // terminalId holds Last_transaction, not a terminal id. These values are
                        // read from TerminalData.Data so they can be passed back unchanged to
                        // TerminalData.SaveData below.
                        long terminalId = TerminalData.Data.Last_transaction;
                        long receiptId = TerminalData.Data.Last_receipt;
                        decimal account = TerminalData.Data.Account;
                        decimal overDraft = TerminalData.Data.Overdraft;                        
                        string secretphone = TerminalData.Data.Secret_phone;
                        string secretpassword = TerminalData.Data.Secret_password;
                        string login = TerminalData.Data.Login;                        

                        // The terminal id argument is read from PersonData.Data after
                        // PersonData.SaveData has run, and two boolean arguments are passed as
                        // false.
                        TerminalData.SaveData(PersonData.Data.Terminal_id, terminalId, receiptId, account,
                                              overDraft, secretphone, secretpassword, false, 
                                              login, false);
                        
                        // Set before closing so code reading the flag after the window closes sees
                        // the change.
                        isPersonDataCheched = true;
                        this.Close();
                    } else {
                        MessageBox.Show("Пароль и подтверждение пароля не совпадают!");
                    }
                } else {
                    MessageBox.Show("Введены не верные старые данные");
                }
            } else {
                MessageBox.Show("Заполните, пожалуйста, поля ввода!");
            }
        }

        /// <summary>
        /// Closes without saving and leaves isPersonDataCheched unchanged.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Uses the same character filter as the phone handler: digits, dot and hyphen only.
        /// </summary>
        private void OldTerminalNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            e.Handled = !IsTextAllowed(e.Text);
        }
    }
}

/*
 * Collects a secret phone number, a user name and a password through an on-screen keyboard. Each
 * key string from AKeyboard goes to whichever of the four input controls currently has focus. "<"
 * removes the last character, and the caret is then put back at the end. After every key, the
 * control's text is copied into a private string, and the interface properties return those
 * copies.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using UI;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для SecretMenuSettingsWindow.xaml
    /// </summary>
    public partial class SecretMenuSettingsWindow : Window, ISecretMenuSettingsWindow, IUserPassword
    {
        /// <summary>
        /// Mirrors of the input controls, updated after each key. They stay empty until something
        /// is typed.
        /// </summary>
        private String SecretNumberString = String.Empty;
        private String NameUserString = String.Empty;
        private String PasswordString = String.Empty;
        private String PasswordConfirmString = String.Empty;

        public SecretMenuSettingsWindow()
        {
            InitializeComponent();
            // Typing comes only through this event; the handler decides the target by focus.
            this.AKeyboard.KeyboardClick += nKeyboard_onKeyboardClick;           
        }

        /// <summary>
        /// Each field is checked separately, and every focused field gets the key.
        /// </summary>
        void nKeyboard_onKeyboardClick(String key)
        {
            if (SecretNumberText.IsFocused)
            {
                if (key == "<")
                {
                    if (SecretNumberText.Text.Length > 0)
                    {
                        SecretNumberText.Text = SecretNumberText.Text.Substring(0, SecretNumberText.Text.Length - 1);
                        SecretNumberText.SelectionStart = SecretNumberText.Text.Length;
                    }
                }
                else
                {
                    // Only keys whose first character is a digit are added to the secret number;
                    // other keys are ignored here.
                    if (Char.IsDigit(key[0]))
                    {
                        SecretNumberText.Text += key;
                        SecretNumberText.SelectionStart = SecretNumberText.Text.Length;
                    }
                }
                SecretNumberString = this.SecretNumberText.Text;
            }

            if (NameUserText.IsFocused)
            {
                if (key == "<")
                {
                    if (NameUserText.Text.Length > 0)
                        NameUserText.Text = NameUserText.Text.Substring(0, NameUserText.Text.Length - 1);
                }
                else
                {
                    // The name field takes any key text, so a key string can add several
                    // characters at once.
                    NameUserText.Text += key;
                    NameUserText.SelectionStart = NameUserText.Text.Length;
                }
                NameUserString = this.NameUserText.Text;
                // The caret is moved to the end after both the delete and the append branch.
                NameUserText.SelectionStart = NameUserText.Text.Length;
            }

            if (PasswordText.IsFocused)
            {
                if (key == "<")
                {
                    if (PasswordText.Password.Length > 0)
                    {
                        PasswordText.Password = PasswordText.Password.Substring(0, PasswordText.Password.Length - 1);
                        // PasswordBox is handled through SetSelection because the caret here is
                        // placed by calling a method rather than by setting SelectionStart.
                        SetSelection(PasswordText, PasswordText.Password.Length, 0);
                    }
                }
                else
                {
                    PasswordText.Password += key;
                    SetSelection(PasswordText, PasswordText.Password.Length, 0);
                }
                // Only the password copy is exposed through the Password property; the
                // confirmation copy is kept separately.
                PasswordString = this.PasswordText.Password;
            }

            if (PasswordConfirmText.IsFocused)
            {
                if (key == "<")
                {
                    if (PasswordConfirmText.Password.Length > 0)
                    {
                        PasswordConfirmText.Password = PasswordConfirmText.Password.Substring(0, PasswordConfirmText.Password.Length - 1);
                        SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
                    }
                }
                else
                {
                    PasswordConfirmText.Password += key;
                    SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
                }
                PasswordConfirmString = this.PasswordConfirmText.Password;
            }

        }

        /// <summary>
        /// Finds the non-public instance method "Select" on the box's runtime type by reflection
        /// and calls it with start and length. A length of 0 with start equal to the password
        /// length places the caret at the end.
        /// </summary>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            passwordBox.GetType().GetMethod("Select",System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }


        #region ISecretMenuSettingsWindow Members

        /// <summary>
        /// These properties return the mirrored strings, not the controls' live contents.
        /// </summary>
        public string SecretPhoneNumber
        {
            get { return SecretNumberString; }
        }

        public string UserName
        {
            get { return NameUserString; }
        }

        public string Password
        {
            get { return PasswordString; }
        }

        #endregion
    }
}

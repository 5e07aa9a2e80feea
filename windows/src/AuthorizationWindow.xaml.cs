/*
 * Login screen that checks a typed login and password against the values in
 * pelranix.TerminalData.Data and reports the result through static state. Text comes from an
 * on-screen keyboard and a backspace button, and each acts on whichever of the two fields has
 * focus. Clicking the confirm button sets AuthSuccess and closes the window. The Closed handler
 * then invokes every subscriber of OnClosedWindow, and those subscribers can read AuthSuccess.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace windows
{
    /// <summary>
    /// Логика взаимодействия для AuthorizationWindow.xaml
    /// </summary>
    public partial class AuthorizationWindow : Window
    {
        /// <summary>
        /// Static, so its subscribers are shared by all instances and stay attached after a window
        /// closes until they are removed through OnClosedWindow.
        /// </summary>
        private static event Action closedWindowHandlers;
        /// <summary>
        /// Custom accessors combine delegates into, or remove them from, the static field. Removing
        /// a handler that was never added leaves the list unchanged.
        /// </summary>
        public static event Action OnClosedWindow
        {
            add 
            { 
                closedWindowHandlers = (Action)Delegate.Combine(closedWindowHandlers, value); 
            }
            remove 
            { 
                closedWindowHandlers = (Action)Delegate.Remove(closedWindowHandlers, value);
            }
        }
        public AuthorizationWindow()
        {
            InitializeComponent();
            this.Closed += new EventHandler(AuthorizationWindow_Closed);
        }

        /// <summary>
        /// The null check is needed because invoking an empty delegate list would throw
        /// NullReferenceException.
        /// </summary>
        void AuthorizationWindow_Closed(object sender, EventArgs e)
        {
            if (closedWindowHandlers != null)
                closedWindowHandlers();
        }

        /// <summary>
        /// Written just before Close, so OnClosedWindow handlers see the result of the latest
        /// attempt. If the window closes without the button being clicked, it keeps its previous
        /// value.
        /// </summary>
        public static bool AuthSuccess = false;

        /// <summary>
        /// The key is appended to the focused field and the caret is moved to the end. With neither
        /// field focused, the key is dropped.
        /// </summary>
        private void nKeyboard_onKeyboardClick(string key)
        {
            if (LoginText.IsFocused)
            {
                LoginText.Text += key;
                LoginText.SelectionStart = LoginText.Text.Length;
            }
            if (PasswordText.IsFocused)
            {
                PasswordText.Password += key;
                SetSelection(PasswordText, PasswordText.Password.Length, 0);
            }
        }

        /// <summary>
        /// Removes the last character of the focused field. Empty fields are skipped, because
        /// Substring with a length of -1 would throw.
        /// </summary>
        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (LoginText.IsFocused)
            {
                if (LoginText.Text.Length != 0)
                {
                    LoginText.Text = LoginText.Text.Substring(0, LoginText.Text.Length - 1);
                    LoginText.SelectionStart = LoginText.Text.Length;
                }
            }
            if (PasswordText.IsFocused)
            {
                if (PasswordText.Password.Length != 0)
                {
                    PasswordText.Password = PasswordText.Password.Substring(0, PasswordText.Password.Length - 1);
                    SetSelection(PasswordText, PasswordText.Password.Length, 0);
                }
            }
        }

        /// <summary>
        /// PasswordBox has no public way to place the caret, so its non-public Select(start,
        /// length) is called by reflection. A length of 0 puts the caret at start.
        /// </summary>
        void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            passwordBox.GetType().GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (LoginText.Text == pelranix.TerminalData.Data.Login && PasswordText.Password == pelranix.TerminalData.Data.Secret_password)
            {
                AuthSuccess = true;
            }
            else
            {
                AuthSuccess = false;
            }
            Close();
        }
    }
}

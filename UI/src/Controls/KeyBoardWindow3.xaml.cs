/*
 * Wraps an on-screen keyboard in a topmost window that builds up a string. Each key's string is
 * appended to the text box, the enter key hides the window with IsEnter set to true, and backspace
 * removes the last character. The window is never closed here, so callers read Text and IsEnter
 * after it is hidden.
 */
using System.Windows;
using System.Windows.Input;

namespace UI.Controls
{
    /// <summary>
    /// Interaction logic for KeyBoardWindow3.xaml
    /// </summary>
    public partial class KeyBoardWindow3 : Window
    {
        public KeyBoardWindow3()
        {
            InitializeComponent();
            this.Title = "KeyBoardWindow";
            this.IsEnter = false;
            this.Topmost = true;
        }

        public string Text
        {
            get { return textTB.Text; }
            set { textTB.Text = value; }
        }
        public string Header
        {
            set { this.headerTB.Text = value; }
        }
        public bool IsRus
        {
            set
            {
                keyboard.IsRus = value;
            }
        }
        public bool IsEnter { get; private set; }

        void KeyBoardControl_KeyboardClick(string obj)
        {
            // The literal "enter" is the only key string treated as a command; every other string,
            // including multi-character ones, is appended as is.
            if(obj == "enter")
            {
                IsEnter = true;
                this.Hide();
            }
            else
            {
                textTB.Text += obj;
            }
            
        }

        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The empty check keeps Remove from being called with index -1, which would throw.
            if (textTB.Text != "")
                textTB.Text = textTB.Text.Remove(textTB.Text.Length - 1);
        }

        /// <summary>
        /// Closing also only hides the window and leaves IsEnter false, also after an earlier
        /// enter.
        /// </summary>
        private void Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsEnter = false;
            Hide();
        }
    } 
}

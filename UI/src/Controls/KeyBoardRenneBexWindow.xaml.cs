/*
 * Runs a topmost on-screen keyboard window that builds text in textTB from keyboard-control clicks
 * and a backspace button. Pressing enter sets IsEnter and hides the window, while the close button
 * hides it with IsEnter left false. IsEnter is reset each time the window becomes visible, so a
 * caller can show the same instance again and read IsEnter and Text after it hides.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UI.Controls
{
    /// <summary>
    /// Логика взаимодействия для KeyBoardWindow.xaml
    /// </summary>
    public partial class KeyBoardRenneBexWindow : Window
    {
        public KeyBoardRenneBexWindow()
        {
            InitializeComponent();

            this.Title = "KeyBoardWindow";
            IsEnter = false;
            // Reset on every show, so IsEnter reflects only the latest session of a window that is
            // hidden and reused rather than closed.
            IsVisibleChanged += (s, e) => { if (IsVisible) IsEnter = false; };
            Topmost = true;
        }

        public string Text
        {
            get
            {
                return textTB.Text;
            }
            set
            {
                textTB.Text = value;
            }
        }
        
        public string Header
        {
            set
            {
                headerTB.Text = value;
            }
        }
        
        public bool IsRus
        {
            set
            {
                keyboard.IsRus = value;
            }
        }


        public bool IsCapslock
        {
            set
            {
                keyboard.IsCapsLock = value;
            }
        }
        public bool IsEnter { get; private set; }

        /// <summary>
        /// The string "enter" ends input; any other key string is appended as given.
        /// </summary>
        private void KeyBoardControl_KeyboardClick(string obj)
        {
            if (obj == "enter")
            {
                IsEnter = true;
                this.Hide();
            }
            else
            {
                // When the field holds exactly this address, the first typed key replaces it
                // instead of extending it.
                if (textTB.Text == "test@test.ru")
                {
                    textTB.Text = string.Empty;
                }
                textTB.Text += obj;
            }
        }

        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The guard is needed because Remove with index -1 on an empty string would throw
            // ArgumentOutOfRangeException.
            if (textTB.Text != "")
            {
                textTB.Text = textTB.Text.Remove(textTB.Text.Length - 1);
            }
        }

        private void Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
    }

}

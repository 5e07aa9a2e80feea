/*
 * An on-screen keyboard window that gathers text: keys from the embedded keyboard control append
 * to a text box, a backspace button trims it, and "enter" or the close button hide the window.
 * After it hides, callers read IsEnter to tell confirmation (true) from dismissal (false), and
 * read Text for the input.
 */
using System.Windows.Input;

namespace UI.Controls
{
    
    /// <summary>
    /// Interaction logic for KeyBoardWindow2.xaml
    /// </summary>
    public partial class KeyBoardWindow2
    {
        public KeyBoardWindow2()
        {
            InitializeComponent();
            Title = "KeyBoardWindow";
            IsEnter = false;
            Topmost = true;
        }

        public string Text
        {
            set { textTB.Text = value; }
            get { return textTB.Text; }
        }

        public string Header
        {
            set { headerTB.Text = value; }
        }

        public bool IsRus
        {
            set { keyboard.IsRus = value; }
        }

        public bool IsCapslock
        {
            set { keyboard.IsCapsLock = value; }
        }

        public bool IsEnter { get; private set; }

        private void KeyBoardControl_KeyboardClick(string obj)
        {
            // The "enter" key string acts as a command and is never typed into the text.
            if (obj == "enter")
            {
                IsEnter = true;
                Hide();
            }
            else
            {
                // When the box holds exactly this preset string, the first key press replaces it
                // instead of extending it.
                if (textTB.Text == "test@test.ru")
                    textTB.Text = string.Empty;
                textTB.Text += obj;
            }
        }

        private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The guard is needed because on an empty string the index passed to Remove would be
            // -1, which throws.
            if (textTB.Text != "")
                textTB.Text = textTB.Text.Remove(textTB.Text.Length - 1);
        }

        private void Close_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This reset stops an earlier confirmation from carrying over when the same window is
            // shown again.
            IsEnter = false;
            Hide();
        }
    }
}

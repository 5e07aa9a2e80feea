/*
 * Provides an editable text field whose value lives in the Text dependency property and is
 * mirrored into a display text block, a text box inside a popup and an on-screen keyboard.
 * Clicking the display opens the popup. Each keyboard key press copies the keyboard's text into
 * Text, and the change callback then pushes it out to all three.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{
    /// <summary>
    /// Interaction logic for TextBoxAdvancedPopup.xaml
    /// </summary>
    public partial class TextBoxAdvancedPopup : UserControl
    {       
        public TextBoxAdvancedPopup()
        {
            InitializeComponent();
            keyboard.KeyPress += Keyboard_KeyPress;
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focus moves to the popup's text box once the popup is open.
            popup.IsOpen = true;
            valuePopupTB.Focus();
        }


        private void Keyboard_KeyPress()
        {
            Text = keyboard.Text;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string),
            typeof(TextBoxAdvancedPopup), new UIPropertyMetadata(OnTextPropertyChanged));
        /// <summary>
        /// WPF calls this only when the value actually changes, so setting the same text again
        /// updates nothing.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBoxAdvancedPopup sys = sender as TextBoxAdvancedPopup;
            sys.OnTextChanged((string)e.NewValue);
        }
        private void OnTextChanged(string newValue)
        {
            valueTB.Text = newValue;
            valuePopupTB.Text = newValue;
            // Puts the caret after the last character so new input appears at the end, for example
            // at 5 for "hello".
            valuePopupTB.CaretIndex = valuePopupTB.Text.Length;
            keyboard.Text = newValue;
        }
        private void Backspace_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The edit is made to the keyboard's own text, and in this class Text picks it up only
            // through Keyboard_KeyPress.
            keyboard.BackSpace();
        }
    }
}

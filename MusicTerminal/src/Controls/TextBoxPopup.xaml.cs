/*
 * A WPF control shows a string and, on a mouse press, opens a popup with an on-screen keyboard to
 * edit it. The Text dependency property is the hub: keyboard key presses copy the keyboard's text
 * into Text, and each change is pushed to both text blocks and back into the keyboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Controls
{
    /// <summary>
    /// Логика взаимодействия для TextBoxPopup.xaml
    /// </summary>
    public partial class TextBoxPopup : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBoxPopup),
            new UIPropertyMetadata(OnTextPropertyChanged));

        public TextBoxPopup()
        {
            InitializeComponent();

            keyboard.KeyPress += Keyboard_KeyPress;
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            popup.IsOpen = true;
            // Places the popup 50 device-independent pixels below its default position.
            popup.VerticalOffset = 50;
        }

        void Keyboard_KeyPress()
        {
            Text = keyboard.Text;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Runs only when the effective value actually changes, so echoing the keyboard's own text
        /// back does not loop.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TextBoxPopup textbox = sender as TextBoxPopup;
            textbox.OnTextChanged((string)e.NewValue);
        }

        private void OnTextChanged(string newValue)
        {
            valueTB.Text = newValue;
            valuePopupTB.Text = newValue;
            keyboard.Text = newValue;
        }

        private void Backspace_MouseDown(object sender, MouseButtonEventArgs e)
        {
            keyboard.BackSpace();
        }
    }
}

/*
 * Code-behind for a WPF user control that registers three dependency properties: a string Text, an
 * int SpinnerValue and a nullable bool IsChecked. Each is wrapped by a CLR property that only
 * calls SetValue or GetValue, so XAML bindings and code read and write the same stored value.
 */
using System.Windows;
using System.Windows.Controls;

namespace Controls
{
    /// <summary>
    /// Interaction logic for ButtonWithSpinner.xaml
    /// </summary>
    public partial class ButtonWithSpinner : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ButtonWithSpinner), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty SpinnerValueProperty = DependencyProperty.Register("SpinnerValue", typeof(int), typeof(ButtonWithSpinner), new UIPropertyMetadata(0));
        /// <summary>
        /// The default is false rather than null, so a control left unset reads as unchecked.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ButtonWithSpinner), new UIPropertyMetadata(false));

        public ButtonWithSpinner()
        {
            // Loads the companion XAML markup for this partial class.
            InitializeComponent();
        }

        public string Text
        {
            set { SetValue(TextProperty, value); }
            get { return (string)GetValue(TextProperty); }
        }

        public int SpinnerValue
        {
            set { SetValue(SpinnerValueProperty, value); }
            get { return (int)GetValue(SpinnerValueProperty); }
        }

        public bool? IsChecked
        {
            set { SetValue(IsCheckedProperty, value); }
            get { return (bool?)GetValue(IsCheckedProperty); }
        }
    }
}

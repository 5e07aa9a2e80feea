using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace WinClient.UI.Controls
{
    /// <summary>
    /// Поле целого числа с кнопками "больше/меньше" (таймауты и номера секций в настройках).
    /// </summary>
    public class NumericUpDown : UserControl
    {
        private readonly TextBox text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private long value;

        public NumericUpDown()
        {
            Minimum = 0;
            Maximum = long.MaxValue;

            var up = new RepeatButton { Content = "▲", FontSize = 7, Padding = new Thickness(0) };
            var down = new RepeatButton { Content = "▼", FontSize = 7, Padding = new Thickness(0) };
            up.Click += (s, e) => Value = value + 1;
            down.Click += (s, e) => Value = value - 1;

            var buttons = new UniformGrid { Rows = 2, Columns = 1, Width = 16 };
            buttons.Children.Add(up);
            buttons.Children.Add(down);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Right);
            panel.Children.Add(buttons);
            panel.Children.Add(text);
            Content = panel;

            text.PreviewTextInput += (s, e) => e.Handled = !IsDigits(e.Text);
            text.LostFocus += (s, e) => Value = ParseText();
            text.PreviewKeyDown += text_PreviewKeyDown;
            Show();
        }

        public long Minimum { get; set; }

        public long Maximum { get; set; }

        /// <summary>
        /// Значение, приведенное к пределам Minimum..Maximum.
        /// </summary>
        public long Value
        {
            get
            {
                if (text.IsKeyboardFocused)
                    value = ParseText();
                return value;
            }
            set
            {
                if (value < Minimum) value = Minimum;
                if (value > Maximum) value = Maximum;
                this.value = value;
                Show();
            }
        }

        private void text_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
                Value = ParseText() + 1;
            else if (e.Key == Key.Down)
                Value = ParseText() - 1;
            else
                return;
            e.Handled = true;
        }

        private long ParseText()
        {
            long parsed;
            if (!long.TryParse(text.Text, out parsed))
                return value;
            if (parsed < Minimum) parsed = Minimum;
            if (parsed > Maximum) parsed = Maximum;
            return parsed;
        }

        private void Show()
        {
            text.Text = value.ToString();
        }

        private static bool IsDigits(string s)
        {
            foreach (char c in s)
                if (!char.IsDigit(c))
                    return false;
            return s.Length > 0;
        }
    }
}

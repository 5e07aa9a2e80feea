/*
 * Edits two ClientSettings values, PupsPaymentCount and PupsMaxPaymentSum, with an on-screen
 * keypad. Keypad buttons type into whichever of the two text boxes has focus, and btnSave_Click
 * writes the parsed numbers back into the settings object passed to the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;

namespace windows
{
    public partial class RegularClientWindow : Window
    {
        private ClientSettings cs;

        public RegularClientWindow(ClientSettings settings)
        {
            this.InitializeComponent();
            cs = settings;

            this.Load();
        }

        private void Load()
        {
            this.tbCount.Text = cs.PupsPaymentCount.ToString();
            this.tbSum.Text = cs.PupsMaxPaymentSum.ToString();
            button_.Content = "<";
        }

        /// <summary>
        /// Runs on PreviewMouseDown, before the pressed button handles the mouse itself, so the
        /// text box still reports focus; each button's Content is appended as typed text.
        /// </summary>
        private void button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Button src = sender as Button;
            if (src != null)
            {
                string t = src.Content.ToString();
                if (tbCount.IsFocused)
                    tbCount.Text += t;
                else if (tbSum.IsFocused)
                    tbSum.Text += t;
            }
        }

        /// <summary>
        /// Backspace for the focused box: "125" becomes "12", and a one-character or empty text
        /// becomes empty.
        /// </summary>
        private void button__PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (tbCount.IsFocused)
            {
                if (tbCount.Text.Length > 1)
                    tbCount.Text = tbCount.Text.Substring(0, tbCount.Text.Length - 1);
                else
                    tbCount.Text = string.Empty;
            }
            else if (tbSum.IsFocused)
            {
                if (tbSum.Text.Length > 1)
                    tbSum.Text = tbSum.Text.Substring(0, tbSum.Text.Length - 1);
                else
                    tbSum.Text = string.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(tbCount.Text) || string.IsNullOrEmpty(tbSum.Text))
            {
                MessageBox.Show("Значения не могут быть пустыми!!!");
                return;
            }

            try
            {
                // Sum is parsed first. If it fails, neither value changes; if only the count
                // fails, the new sum is kept. The window closes either way.
                cs.PupsMaxPaymentSum = int.Parse(tbSum.Text);
                cs.PupsPaymentCount = int.Parse(tbCount.Text);
            } catch { }

            this.Close();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

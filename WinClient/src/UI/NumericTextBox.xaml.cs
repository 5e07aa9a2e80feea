/*
 * A masked digit input: the inner textBox starts from a template in which '*' marks the free
 * positions. A typed digit goes into the first '*', or replaces a single selected digit or '*'.
 * Backspace is handled through ReplaceLastDigit with '*'. Delete restores the whole template.
 * Copying, drag-copying and pasting into the box are cancelled, so text changes only through these
 * handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinClient.Helpers;
using WinClient.UI.Helpers;

namespace WinClient.UI
{
    public partial class NumericTextBox : UserControl
    {
        private string _template = null;
        public NumericTextBox()
        {
            InitializeComponent();
            // This handler cancels every copy, the next one only drag copies, and the third
            // cancels every paste.
            DataObject.AddCopyingHandler(textBox, NoCopyPaste);
            DataObject.AddCopyingHandler(textBox, NoDragCopy);
            DataObject.AddPastingHandler(textBox, NoCopyPaste);
        }
        
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            textBox.FontSize = this.FontSize;
        } 

        /// <summary>
        /// Write-only: the stored template is used again when Delete resets the box.
        /// </summary>
        public string TemplateText
        {
            set
            {
                _template = value;
                textBox.Text = _template;
            }
        }
              
        public String Text
        {
            get
            {
                return textBox.Text;
            }
            set
            {
                textBox.Text = value;
            }
        }

        private void NoCopyPaste(object sender, DataObjectEventArgs e)
        {
            e.CancelCommand();
        }

        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if (e.IsDragDrop) e.CancelCommand();
        }

        private void phoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;

            // Every input event is swallowed first, and the text is then changed only by code, so
            // letters and multi-character input never reach the box.
            e.Handled = true;
            if (e.Text.Length != 1) return;
            if (!Char.IsDigit(e.Text[0])) return;
            int pos = tb.CaretIndex;

            // Example: with text "12*" and the "2" selected, typing 5 gives "15*"; if the selected
            // character is neither a digit nor '*', nothing changes, and selections longer than
            // one character are ignored.
            if (tb.SelectionLength == 1)
            {
                if (tb.Text[tb.SelectionStart] == '*' || Char.IsDigit(tb.Text[tb.SelectionStart]))
                {
                    tb.Text = tb.Text.Substring(0, tb.SelectionStart) + e.Text +
                              tb.Text.Substring(tb.SelectionStart + 1);
                }
            }
            else if (tb.SelectionLength == 0)
                tb.Text = tb.Text.ReplaceFirstSymbol('*', e.Text);
            // Assigning Text moves the caret, so its earlier position is put back.
            tb.CaretIndex = pos;
        }

        private void phoneNumber_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (e.Key == Key.Back)
            {
                int pos = tb.CaretIndex;
                tb.Text = tb.Text.ReplaceLastDigit('*');
                e.Handled = true;
                tb.CaretIndex = pos;
                return;
            }
            if (e.Key == Key.Delete)
            {
                int pos = tb.CaretIndex;
                tb.Text = _template;
                e.Handled = true;
                tb.CaretIndex = pos;
                return;
            }
            if (e.Key == Key.Tab)
                return;
            // In the WPF Key enum, 34–43 are D0–D9 and 74–83 are NumPad0–NumPad9; any other key,
            // including the arrows, is marked handled and blocked, while Tab is let through above
            // for focus moves.
            if (((int)e.Key < 34 || (int)e.Key > 43) && ((int)e.Key < 74 || (int)e.Key > 83))
            {
                e.Handled = true;
            }
        }
    }
}

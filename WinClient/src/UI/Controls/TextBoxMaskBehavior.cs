/*
 * Attached properties that turn a WPF TextBox into a digit-only input with an optional length cap.
 * Setting Mask to Integer hooks three handlers onto the box, for typed text, key presses and
 * pastes. Each handler builds the text the box would hold and writes it back only if IsSymbolValid
 * and IsValueInLimits accept it, then marks the event handled so WPF does not insert the input
 * itself. MinimumValue and MaximumValue are compared against the text's length, not its numeric
 * value. A change to the mask or either limit runs ValidateTextBox, which trims the text and
 * clears it unless it parses as a 64-bit integer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinClient.UI.Controls
{
    public class TextBoxMaskBehavior
    {
        /// <summary>
        /// Compared with the text length in IsValueInLimits, but only the paste handler reads it;
        /// typing and the space key pass 0 instead.
        /// </summary>
        public static readonly DependencyProperty MinimumValueProperty = DependencyProperty.RegisterAttached("MinimumValue",
            typeof(uint), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata((uint)0,
                new PropertyChangedCallback(MinimumValueChangedCallback)));

        public static uint GetMinimumValue(DependencyObject obj)
        {
            // Zero is the default, and a maximum of zero leaves the text length unbounded in
            // the handlers.
            return (uint)obj.GetValue(MinimumValueProperty);
        }

        public static void SetMinimumValue(DependencyObject obj, uint value)
        {
            obj.SetValue(MinimumValueProperty, value);
        }

        private static void MinimumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            ValidateTextBox(textBox);
        }


        /// <summary>
        /// Caps the text length: a value above zero stops typing, spaces and pastes that would make
        /// the text longer, and zero leaves the length open.
        /// </summary>
        public static readonly DependencyProperty MaximumValueProperty = DependencyProperty.RegisterAttached("MaximumValue",
            typeof(uint), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata((uint)0,
                new PropertyChangedCallback(MaximumValueChangedCallback)));



        public static uint GetMaximumValue(DependencyObject obj)
        {
            return (uint)obj.GetValue(MaximumValueProperty);
        }

        public static void SetMaximumValue(DependencyObject obj, uint value)
        {
            obj.SetValue(MaximumValueProperty, value);
        }

        private static void MaximumValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            ValidateTextBox(textBox);
        }




        public static MaskType GetMask(DependencyObject obj)
        {
            return (MaskType)obj.GetValue(MaskProperty);
        }

        /// <summary>
        /// Besides storing the value, an Integer mask attaches the typing, key and paste handlers
        /// here and normalises the current text; objects that are not a TextBox only store the
        /// value.
        /// </summary>
        public static void SetMask(DependencyObject obj, MaskType value)
        {
            obj.SetValue(MaskProperty, value);

            if (value == MaskType.Integer)
            {
                TextBox textBox = obj as TextBox;
                if (textBox == null) return;

                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                textBox.PreviewKeyDown += TextBoxMaskBehavior_PreviewKeyDown;
                DataObject.AddPastingHandler(textBox, TextBoxPastingEventHandler);
                ValidateTextBox(textBox);
            }
        }


        /// <summary>
        /// Runs when the stored Mask changes, attaches the three handlers to the TextBox whichever
        /// mask was set, then normalises its text.
        /// </summary>
        private static void MaskChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is TextBox)
            {
                (e.OldValue as TextBox).PreviewTextInput -= TextBox_PreviewTextInput;
                (e.OldValue as TextBox).PreviewKeyDown -= TextBoxMaskBehavior_PreviewKeyDown;
                DataObject.RemovePastingHandler(e.OldValue as TextBox, TextBoxPastingEventHandler);
            }

            TextBox textBox = d as TextBox;
            if (textBox == null) return;

            textBox.PreviewTextInput += TextBox_PreviewTextInput;
            textBox.PreviewKeyDown += TextBoxMaskBehavior_PreviewKeyDown;
            DataObject.AddPastingHandler(textBox, TextBoxPastingEventHandler);
            ValidateTextBox(textBox);
        }

        /// <summary>
        /// Enter is always swallowed. Space is swallowed too, whatever the mask; with an Integer
        /// mask the handler inserts the space itself at the caret, replacing any selection, and
        /// keeps it only if the length stays within MaximumValue.
        /// </summary>
        static void TextBoxMaskBehavior_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Space)
            {
                TextBox textBox = sender as TextBox;

                MaskType mask = TextBoxMaskBehavior.GetMask(textBox);

                if (mask == MaskType.Integer)
                {
                    int caretIndex = textBox.CaretIndex;
                    string newValue = textBox.Text;
                    string oldValue = textBox.Text;

                    // Remove selection
                    int selectionLen = 0;
                    if (textBox.SelectionLength > 0)
                    {
                        newValue = newValue.Substring(0, textBox.SelectionStart) +
                                   newValue.Substring(textBox.SelectionStart + textBox.SelectionLength);
                        caretIndex = textBox.SelectionStart;
                    }

                    newValue = newValue.Substring(0, caretIndex) +
                                     " " +
                                     (caretIndex < textBox.Text.Length ? newValue.Substring(caretIndex) : string.Empty);

                    // The caret moves past the inserted character; if the edit is rejected below,
                    // the clamp keeps it inside the old text.
                    caretIndex++;

                    if (!IsValueInLimits(0, GetMaximumValue(textBox), newValue))
                    {
                        newValue = oldValue;
                    }

                    // Boundary correction for caret index
                    if (caretIndex > newValue.Length) caretIndex = newValue.Length;

                    textBox.Text = newValue;
                    textBox.CaretIndex = caretIndex;
                    textBox.SelectionStart = caretIndex;
                    textBox.SelectionLength = selectionLen;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Writes back ValidateValue's result, so text that does not parse as Int64 is erased as
        /// soon as a mask or limit is set.
        /// </summary>
        private static void ValidateTextBox(TextBox textBox)
        {
            textBox.Text = ValidateValue(GetMask(textBox), textBox.Text, GetMinimumValue(textBox), GetMaximumValue(textBox));
        }

        /// <summary>
        /// A paste replaces the whole text rather than inserting at the caret, and only if every
        /// character is a digit and the length lies between MinimumValue and MaximumValue; the
        /// default paste command is cancelled in every case.
        /// </summary>
        private static void TextBoxPastingEventHandler(object sender, DataObjectPastingEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string clipboard = e.DataObject.GetData(typeof(string)) as string;

            MaskType mask = TextBoxMaskBehavior.GetMask(textBox);
            if (IsSymbolValid(clipboard, mask) && IsValueInLimits(GetMinimumValue(textBox), GetMaximumValue(textBox), clipboard))
            {
                textBox.Text = clipboard;
            }

            e.CancelCommand();
            e.Handled = true;
        }

        /// <summary>
        /// Characters that fail IsSymbolValid are dropped by marking the event handled. Accepted
        /// input is spliced in by hand: text "1234" with "23" selected and "9" typed becomes "14"
        /// with caret 1, then "194" with caret 2; with MaximumValue 2 the old "1234" is kept and
        /// the caret stays at 2.
        /// </summary>
        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            MaskType mask = TextBoxMaskBehavior.GetMask(textBox);

            // Validate symbol
            bool result = IsSymbolValid(e.Text, mask);
            e.Handled = !result;

            if (result)
            {
                int caretIndex = textBox.CaretIndex;
                string newValue = textBox.Text;
                string oldValue = textBox.Text;

                // Remove selection
                int selectionLen = 0;
                if (textBox.SelectionLength > 0)
                {
                    newValue = newValue.Substring(0, textBox.SelectionStart) +
                               newValue.Substring(textBox.SelectionStart + textBox.SelectionLength);
                    caretIndex = textBox.SelectionStart;
                }

                newValue = newValue.Substring(0, caretIndex) +
                                  e.Text +
                                  (caretIndex < textBox.Text.Length ? newValue.Substring(caretIndex) : string.Empty);

                caretIndex ++;

                if (!IsValueInLimits(0, GetMaximumValue(textBox), newValue))
                {
                    newValue = oldValue;
                }

                // Boundary correction for caret index
                if (caretIndex > newValue.Length) caretIndex = newValue.Length;

                textBox.Text = newValue;
                textBox.CaretIndex = caretIndex;
                textBox.SelectionStart = caretIndex;
                textBox.SelectionLength = selectionLen;
                // Set again because the text was already written here; leaving it false would let
                // WPF insert the character a second time.
                e.Handled = true;
            }
        }

        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached("Mask",
            typeof(MaskType), typeof(TextBoxMaskBehavior), new FrameworkPropertyMetadata(
                new PropertyChangedCallback(MaskChangedCallback)));


        /// <summary>
        /// The text is trimmed and kept if Convert.ToInt64 accepts it, so " 42 " becomes "42" and
        /// "-5" survives, while "abc", a blank string or a number beyond the Int64 range becomes
        /// empty.
        /// </summary>
        private static string ValidateValue(MaskType mask, string value, double min, double max)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;

            value = value.Trim();

            // Check ULong
            try
            {
                Convert.ToInt64(value);
                return value;
            }
            catch { }

            return string.Empty;
        }

        /// <summary>
        /// Length check only: with min 0 and max 3, "123" passes and "1234" fails.
        /// </summary>
        private static bool IsValueInLimits(uint min, uint max, string value)
        {
            // min is a uint, so it never equals NaN; a maximum of zero means no upper bound.
            if (!min.Equals(double.NaN) && value.Length < min) return false;

            if (max > 0 && value.Length > max) return false;

            return true;
        }

        /// <summary>
        /// Every character of str must satisfy Char.IsDigit, which accepts any Unicode decimal
        /// digit, not only 0 to 9; an empty string passes, and any mask other than Integer accepts
        /// everything.
        /// </summary>
        private static bool IsSymbolValid(string str, MaskType mask)
        {
            if (mask == MaskType.Integer)
            {
                // Check ULong
                foreach (char c in str)
                {
                    if (!Char.IsDigit(c))
                    {
                        return false;
                    }
                }

                return true;
            }

            return true;
        }
    }
}

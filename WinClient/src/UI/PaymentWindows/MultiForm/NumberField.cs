/*
 * Defines a numeric text input for a multi-field payment form whose length must lie between
 * MinLength and MaxLength. ControlField builds the TextBox, Value and ReadableValue read its
 * trimmed text, and IsValid checks that text and sets ErrorMessage. FillValue pre-fills the box
 * from a named parameter of an account string parsed with StringParser, so ControlField must be
 * read first.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Input;

using ClientServer;
using WinClient.UI.Controls;



namespace WinClient.UI.PaymentWindows.MultiForm
{
    /// <summary>
    /// Количество символов в TextBox должно быть  от MinLength до MaxLength.
    /// </summary>
    public class NumberField : BaseField
    {
        private TextBox textBox;

        protected virtual byte MinLength { get; set; }
        protected virtual byte MaxLength { get; set; }

        public NumberField(string name, byte minLength = 1, byte maxLength = 20, string header = "", bool isRequared = true)
        {
            // Zero bounds or a maximum below the minimum throw ApplicationException; for example
            // (5, 3) throws, while (3, 3) demands exactly three digits.
            if (maxLength < minLength || maxLength == 0 || minLength == 0)
                throw new ApplicationException();

            Name = name;
            MinLength = minLength;
            MaxLength = maxLength;
            Header = header;
            IsRequired = isRequared;
        }

        /// <summary>
        /// Валидация.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Optional fields pass whatever they contain and leave ErrorMessage unchanged.
                if (!IsRequired)
                    return true;

                // Empty and non-digit input get the same prompt message.
                if (((Value.Length == 0) || !isDigit(Value)))
                {
                    ErrorMessage = "Введите значение";
                    return false;
                }

                // Equal bounds switch to a single exact-length message; for example, with min =
                // max = 10, "12345" fails with the length text.
                if (MinLength == MaxLength)
                {
                    if (Value.Length != MinLength)
                    {
                        ErrorMessage = "Длина поля - " + MinLength + " символов";
                        return false;
                    }
                    else
                    {
                        ErrorMessage = string.Empty;
                        return true;
                    }
                }

                if (Value.Length < MinLength)
                {
                    ErrorMessage = "Минимальная длина поля - " + MinLength;
                    return false;
                }

                if (Value.Length > MaxLength)
                {
                    ErrorMessage = "Максимальная длина поля - " + MaxLength;
                    return false;
                }

                ErrorMessage = string.Empty;
                return true;
            }
        }

        /// <summary>
        /// Значение из элемента управления.
        /// </summary>
        public override string Value
        {
            get
            {
                // Before ControlField is read there is no TextBox, so the value is empty and a
                // required field fails validation.
                if (textBox == null)
                    return string.Empty;

                return textBox.Text.Trim();
            }
        }

        /// <summary>
        /// Элемент управления.
        /// </summary>
        public override UIElement ControlField
        {
            get
            {
                // Each read creates a new TextBox and replaces the stored one, so Value and
                // FillValue act on the most recently built control.
                textBox = new TextBox();
                textBox.PreviewKeyDown += new KeyEventHandler(field_PreviewKeyDown);

                TextBoxMaskBehavior.SetMask(textBox, MaskType.Integer);
                TextBoxMaskBehavior.SetMaximumValue(textBox, MaxLength);

                textBox.FontSize = 14;
                textBox.VerticalAlignment = System.Windows.VerticalAlignment.Center;

                return textBox;
            }
        }

        /// <summary>
        /// FirstOrDefault yields the default char '\0' when no character is a non-digit, so "123"
        /// gives true and "12a" gives 'a' and false. char.IsDigit also accepts non-ASCII decimal
        /// digits.
        /// </summary>
        private bool isDigit(string str)
        {
            if (!string.IsNullOrEmpty(str))
                if (str.FirstOrDefault(c => !char.IsDigit(c)) == 0)
                    return true;

            return false;
        }

        public override string ReadableValue
        {
            get
            {
                if (textBox == null)
                    return string.Empty;

                return textBox.Text.Trim();
            }
        }

        public override void FillValue(string accountNumber)
        {
            // Looks up the parameter named after this field; a missing or empty value leaves the
            // box untouched.
            StringParser sp = new StringParser(accountNumber);
            string val = sp.GetParamValue(Name);

            if (!string.IsNullOrEmpty(val))
            {
                if (val.Length < MinLength || val.Length > MaxLength)
                    return;

                if (!isDigit(val))
                    return;

                // A value with the wrong length or with non-digits is skipped silently; otherwise
                // it is written straight into the box.
                textBox.Text = val;
            }
        }
    }
}

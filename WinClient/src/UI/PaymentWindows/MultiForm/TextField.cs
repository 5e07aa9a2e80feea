/*
 * Provides text-entry fields for a multi-field payment form. TextField creates its TextBox on
 * demand, exposes the trimmed text and validates required-ness and length. DateTextField and
 * RegexpTextField change that validation to add a date parse or a pattern match. Every IsValid
 * getter reports failure through ErrorMessage as a side effect. Value stays empty until
 * ControlField has created the box, and FillValue pre-fills the box from a parameter string keyed
 * by the field's Name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinClient.UI.Controls;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    using System;
    using System.Text.RegularExpressions;

    public class DateTextField : TextField
    {

        /// <summary>
        /// Passes 10 as both minimum and maximum length, so only ten-character input is accepted.
        /// </summary>
        public DateTextField(string name, string header = "", bool isRequared = true)
            : base(name, 10, 10, header, isRequared)
        {
        }

        /// <summary>
        /// Replaces the base check rather than extending it, so an optional date field is valid
        /// whatever it contains. TryParse uses the current culture.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!IsRequired)
                    return true;
                if (Value.Length == 0)
                {
                    ErrorMessage = "Введите значение";
                    return false;
                }
                // Length is checked before parsing, so "1.1.2020" (8 characters) fails here and
                // never reaches TryParse.
                if (Value.Length != MinLength)
                {
                    ErrorMessage = "Длина поля - " + MinLength + "символов";
                    return false;
                }
                DateTime date;
                if (!DateTime.TryParse(Value, out date))
                {
                    ErrorMessage = "Введите корректное значение даты dd.mm.yyyy";
                    return false;
                }
                ErrorMessage = string.Empty;
                return true;
            }
        }
    }

    public class RegexpTextField : TextField
    {
        private Regex m_Regexp;
        private string errorInfo;

        public RegexpTextField(string name,string regexp, byte minLength = 1, byte maxLength = 20, string header = "", bool isRequared = true, string errorInfo = null)
            : base(name, minLength, maxLength, header, isRequared)
        {
            // The pattern is built once here, so an invalid pattern throws at construction, not
            // during validation.
            m_Regexp = new Regex(regexp);
            this.errorInfo = errorInfo;
        }

        public override bool IsValid
        {

            get
            {
                // The pattern is tested whenever the base check passes, including optional fields,
                // which the base always passes.
                bool isValid = base.IsValid;
                if (isValid)
                {
                    // IsMatch accepts a match anywhere in the value unless the pattern anchors
                    // itself.
                    if (!m_Regexp.IsMatch(Value))
                    {
                        if (string.IsNullOrEmpty(errorInfo))
                        {
                            this.ErrorMessage = "Не удовлетворяет шаблону";
                        }
                        else
                        {
                            ErrorMessage = errorInfo;
                        }
                        isValid = false;
                    }
                    else
                    {
                        isValid = true;
                    }
                }
                return isValid;
            }
        }
    }

    public class TextField : BaseField
    {
        public TextField(string name,byte minLength = 1, byte maxLength = 20,string header = "",bool isRequared = true)
        {
            // Lengths are bytes, so the usable range is 1 to 255 with the maximum not below the
            // minimum; otherwise an ApplicationException is thrown.
            if (maxLength < minLength || maxLength == 0 || minLength == 0)
            {
                throw new ApplicationException();
            }

            this.Name = name;
            this.MinLength = minLength;
            this.MaxLength = maxLength;
            this.Header = header;
            this.IsRequired = isRequared;
        }

        public virtual Byte MinLength { get; set; }
        public virtual Byte MaxLength { get; set; }

        /// <summary>
        /// Checks run in order: required, empty, exact length when both limits are equal, then the
        /// minimum and the maximum. With limits 3 and 5, "ab" fails the minimum, "abcdef" fails the
        /// maximum, and "abcd" passes and clears ErrorMessage.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!IsRequired)
                    return true;
                if (Value.Length == 0)
                {
                    ErrorMessage = "Введите значение";
                    return false;
                }
                if (MinLength == MaxLength)
                {
                    if (Value.Length != MinLength)
                    {
                        ErrorMessage = "Длина поля - " + MinLength + "символов";
                        return false;
                    }

                    return true;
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

        #region Contgrols elements
        /// <summary>
        /// Null until ControlField is first read.
        /// </summary>
        private TextBox textBox;
        
        /// <summary>
        /// Trimmed, so leading and trailing spaces never count toward the length limits.
        /// </summary>
        public override string Value
        {
            get
            {
                if (textBox == null)
                    return string.Empty;
                return (textBox as TextBox).Text.Trim();
            }
        }

        /// <summary>
        /// Every read builds a new TextBox and replaces the stored one, so Value and FillValue use
        /// the most recently returned control. The mask's maximum value is set to MaxLength.
        /// </summary>
        public override UIElement ControlField
        {
            get
            {
                textBox = new TextBox();
                textBox.PreviewKeyDown += new KeyEventHandler(field_PreviewKeyDown);
                TextBoxMaskBehavior.SetMask(textBox, MaskType.Any);
                TextBoxMaskBehavior.SetMaximumValue(textBox, (uint)MaxLength);
                textBox.FontSize = 14;
                textBox.VerticalAlignment = VerticalAlignment.Center;
                return textBox;
            }
        }

        public override string ReadableValue
        {
            get
            {
                if (textBox == null)
                    return string.Empty;
                return (textBox as TextBox).Text.Trim();
            }
        }

        /// <summary>
        /// Looks up the parameter named by this field. An empty result or one outside the length
        /// limits leaves the box unchanged. textBox is dereferenced, so ControlField must have been
        /// read first or a NullReferenceException follows.
        /// </summary>
        public override void FillValue(string accountNumber)
        {
            var parser = new ClientServer.StringParser(accountNumber);
            string value = parser.GetParamValue(Name);
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length < MinLength || value.Length > MaxLength)
                    return;
                textBox.Text = value;
            }
        }
        #endregion
    }
}

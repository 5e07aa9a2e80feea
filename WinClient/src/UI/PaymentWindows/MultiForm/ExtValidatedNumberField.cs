/*
 * A required or optional numeric form field backed by a masked TextBox. ControlField builds a
 * fresh TextBox on each read, attaches the mask and the Enter handler and caps typing at
 * MaxLength. Value, ReadableValue, IsValid and FillValue all work on the most recently built box,
 * so ControlField must be read before FillValue has a box to fill. Content checks beyond length
 * are handed to ValidateMethod together with the field's ValidationType.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WinClient.UI.Controls;
using ClientServer;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    public class ExtValidatedNumberField : BaseField
    {
        public ValidationType VT { get; private set; }

        public Func<string, ValidationType, bool> ValidateMethod { get; set; }

        protected virtual byte MinLength { get; set; }

        protected virtual byte MaxLength { get; set; }

        protected MaskType MaskType { get; set; }

        public ExtValidatedNumberField(string name, ValidationType vt, byte minLength = 1, byte maxLength = 20, 
            string header = "", bool isRequared = true, string prefix = "", MaskType maskType = MaskType.Integer)
        {
            Name = name;
            MinLength = minLength;
            MaxLength = maxLength;
            Header = header;
            IsRequired = isRequared;
            VT = vt;
            MaskType = maskType;
        }

        private TextBox textBox;



        /// <summary>
        /// Checks run in order and stop at the first failure, setting ErrorMessage; optional fields
        /// pass without any check. With MinLength and MaxLength both 16, a 15-character value gets
        /// the fixed-length message rather than the minimum-length one.
        /// </summary>
        public override bool IsValid
        {
            get 
            {
                if (!IsRequired) return true;

                if (Value.Length == 0)
                {
                    ErrorMessage = "Введите значение";
                    return false;
                }

                if (MinLength == MaxLength && Value.Length != MinLength)
                {
                    ErrorMessage = "Длина поля - " + MinLength + " символов";
                    return false;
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

                // ValidateMethod has to be assigned before a required field holding a value is
                // validated.
                if (!ValidateMethod(Value, VT))
                {
                    ErrorMessage = "Неверно введено значение";
                    return false;
                }

                ErrorMessage = string.Empty;
                return true;
            }
        }

        public override string Value
        {
            get
            {
                if (textBox == null) return string.Empty;
                return textBox.Text.Trim();
            }
        }

        public override UIElement ControlField
        {
            get 
            {
                textBox = new TextBox();
                textBox.PreviewKeyDown += field_PreviewKeyDown;
                TextBoxMaskBehavior.SetMask(textBox, MaskType);
                // Only the upper limit is passed to the mask; MinLength is enforced solely by
                // IsValid.
                TextBoxMaskBehavior.SetMaximumValue(textBox, MaxLength);
                textBox.FontSize = 14;
                textBox.VerticalAlignment = VerticalAlignment.Center;
                return textBox; 
            }
        }

        public override string ReadableValue
        {
            get
            {
                if (textBox == null) return string.Empty;

                return textBox.Text.Trim();
            }
        }

        /// <summary>
        /// Takes this field's parameter from an account string such as "number=123;" and quietly
        /// ignores values of the wrong length or ones ValidateMethod rejects; an empty or absent
        /// parameter leaves the box untouched.
        /// </summary>
        public override void FillValue(string accountNumber)
        {
            var parser = new StringParser(accountNumber);

            string value = parser.GetParamValue(Name);
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length < MinLength || value.Length > MaxLength) return;

                if (!ValidateMethod(value, VT)) return;

                textBox.Text = value;
            }
        }
    }
}

/*
 * Extends NumberField with a regular-expression check that runs only after the base digit and
 * length checks pass. On a mismatch it replaces ErrorMessage with errorInfo, or with a default
 * text when errorInfo is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;

using ClientServer;
using WinClient.UI.Controls;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    /// <summary>
    /// Количество символов в TextBox должно быть  от MinLength до MaxLength, соответсвующими шаблону.
    /// </summary>
    public class RegexpNumberField : NumberField
    {
        private Regex m_Regexp;
        private string errorInfo;

        public RegexpNumberField(string name, string regexp, byte minLength = 1, byte maxLength = 20, string header = "", bool isRequared = true, string errorInfo = null)
            : base(name, minLength, maxLength, header, isRequared)
        {
            // The pattern is compiled once here; an invalid pattern makes the Regex constructor
            // throw ArgumentException.
            m_Regexp = new Regex(regexp);
            this.errorInfo = errorInfo;
        }

        /// <summary>
        /// Валидация.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // A failed base check returns false and keeps the base message. Because the base
                // passes optional fields, the pattern still runs on them: an empty optional value
                // checked against \d+ fails. IsMatch is unanchored unless the pattern adds ^ and
                // $.
                bool result = base.IsValid;

                if (result == true)
                {
                    if (!m_Regexp.IsMatch(Value))
                    {
                        if (string.IsNullOrEmpty(this.errorInfo))
                            ErrorMessage = "Не удовлетворяет шаблону";
                        else
                            ErrorMessage = errorInfo;
                        result = false;
                    }
                    else
                        result = true;
                }

                return result;
            }
        }
    }
}

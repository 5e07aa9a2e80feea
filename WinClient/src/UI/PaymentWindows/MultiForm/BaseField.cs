/*
 * Shared base for payment form fields: subclasses supply the control, its Value and validation,
 * while this class composes the "Name=Value;" account fragment, owns the error label and moves
 * focus on Enter. ErrorMessage writes to the TextBlock most recently returned by ErrorField, so
 * ErrorField has to be read before any message is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    public abstract class BaseField : IField
    {
        public virtual bool IsRequired { get;protected set; }

        public virtual string Name { get;set; }

        public abstract bool IsValid { get; }

        public virtual string AccountNumber
        {
            // For Name "phone" and Value "123" this yields "phone=123;".
            get { return Name + "=" + Value + ";"; }
        }

        public virtual string Header { get;set; }

        public TextBlock ErrorField
        {
            get { _errorLabel = new TextBlock(); return _errorLabel; }
        }

        private string _errorMessage;
        private TextBlock _errorLabel;
        public virtual string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            protected set
            {
                _errorMessage = value;
                _errorLabel.Text = value;
            }
        }

        public abstract string Value { get; }

        public abstract void FillValue(string accountNumber);

        public abstract UIElement ControlField { get; }

        public abstract string ReadableValue { get; }

        /// <summary>
        /// Enter moves focus to the next element; on a required field it does so only once Value is
        /// non-empty, otherwise the key is left unhandled and focus stays put.
        /// </summary>
        protected void field_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var o = e.OriginalSource as FrameworkElement;

            if (e.Key == Key.Return)
            {
                if (IsRequired)
                {
                    if (!string.IsNullOrEmpty(Value))
                    {
                        e.Handled = true;
                        o.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else
                {
                    e.Handled = true;
                    o.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}

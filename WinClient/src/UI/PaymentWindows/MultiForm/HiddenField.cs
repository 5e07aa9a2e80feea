/*
 * A form field with no visible control that carries a fixed string. It always reports itself
 * valid, contributes an empty readable value and exposes its value unchanged.
 */
using System.Windows;
using ClientServer;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    public class HiddenField : BaseField
    {
        private string value;
        public HiddenField(string name, string value)
        {
            this.Name = name;
            this.value = value;
        }

        public override bool IsValid
        {
            get { return true; }            
        }

        public override string Value
        {
            get { return value; }
        }

        public override UIElement ControlField
        {
            get { return null; }
        }

        public override string ReadableValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Takes the parameter named after this field from the account string; if that parameter is
        /// absent or empty, the constructor's value is kept.
        /// </summary>
        public override void FillValue(string accountNumber)
        {
            StringParser parser = new StringParser(accountNumber);
            string s = parser.GetParamValue(Name);
            if (!string.IsNullOrEmpty(s))
                this.value = s;
        }
    }
}

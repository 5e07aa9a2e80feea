/*
 * Modal dialog that collects a barcode one digit at a time. The key handler appends top-row digit
 * keys to a private string and copies it into the text box. Enter accepts the code only when its
 * length equals BC.MaxLen and BC.ApplyString succeeds, which closes the dialog with DialogResult
 * true; otherwise an error text is shown. The cancel button closes with false, and BarCode exposes
 * the collected digits afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinClient.Helpers;

namespace WinClient.UI
{
    public partial class BarCodeWindow : Window
    {
        public string BarCode
        {
            get
            {
                return barcode;
            }
        }
        /// <summary>
        /// Starts empty and only grows, because no branch of the key handler shortens it.
        /// </summary>
        private string barcode = "";

        private BarCode BC;

        public BarCodeWindow(BarCode barCode)
        {
            InitializeComponent();
            BC = barCode;
        }


        /// <summary>
        /// Only the main-row keys D0 to D9 add digits, and other keys are ignored; pressing 4 then
        /// 2 gives "42". The text box is rewritten from the field on each digit, so it shows only
        /// the digits accepted here.
        /// </summary>
        private void txtBarCode_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D0:
                    this.barcode += "0";
                    this.txtBarCode.Text = this.barcode;
                    break;

                case Key.D1:
                    this.barcode += "1";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D2:
                    this.barcode += "2";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D3:
                    this.barcode += "3";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D4:
                    this.barcode += "4";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D5:
                    this.barcode += "5";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D6:
                    this.barcode += "6";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D7:
                    this.barcode += "7";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D8:
                    this.barcode += "8";
                    this.txtBarCode.Text = this.barcode;
                    break;
                case Key.D9:
                    this.barcode += "9";
                    this.txtBarCode.Text = this.barcode;
                    break;
                // With MaxLen 13 and 12 digits typed, the length test fails, ApplyString is never
                // called and the error is shown. The collected digits are kept, so typing
                // continues from them.
                case Key.Return:
                    // Попытка применить штрих-код
                    if ((BC.MaxLen == barcode.Length) && BC.ApplyString(barcode))
                        this.DialogResult = true;
                    // Иначе - сообщение об ошибке
                    else
                        this.tbError.Visibility = System.Windows.Visibility.Visible;
                    break;
                    
            }
        }

        /// <summary>
        /// Focuses the text box so key events reach it without a click.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtBarCode.Focus();
        }

        /// <summary>
        /// Setting DialogResult closes the dialog and tells the caller the input was cancelled.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}

/*
 * Edits serial-port settings through a set of input fields and converts between those fields and a
 * HardBinding.PortSettings object. Setting Model stores a non-null object and writes its values
 * into the fields, while reading Model builds a new object by parsing the current field text.
 * Helper methods map text to Parity, StopBits and Encoding and back. ModelIsValid checks only the
 * baud rate and parity-replace fields, and changes to baud rate, data bits and the RTS check box
 * raise onChangeValues so a host can react.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace devices
{
    /// <summary>
    /// Логика взаимодействия для SerialPortSettings.xaml
    /// </summary>
    public partial class SerialPortSettings : UserControl
    {
        /// <summary>
        /// Last object given to the Model setter; VisualizeModel reads it, while the getter builds
        /// its result from the fields instead.
        /// </summary>
        private HardBinding.PortSettings _model = null;
        /// <summary>
        /// Backing delegate for onChangeValues; null while no handler is attached.
        /// </summary>
        private event Action v;

        public SerialPortSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 866 and 1251 become those code pages; any other name is looked up with
        /// Encoding.GetEncoding using EncodingField.Text rather than the argument, which is the
        /// same text at the one call shown.
        /// </summary>
        private System.Text.Encoding GetEncoding(string name)
        {
            if(name == "866")
                return System.Text.Encoding.GetEncoding(866);
            else if (name == "1251")
                return System.Text.Encoding.GetEncoding(1251);
            else
                return System.Text.Encoding.GetEncoding(this.EncodingField.Text);
        }

        public HardBinding.PortSettings Model
        {
            // Returns a new object on each read, or null when any step throws, for example
            // BaudRate "96OO", ParityReplace "300" (beyond byte range), or a check box whose
            // IsChecked is null, since casting null to bool throws.
            get{
                HardBinding.PortSettings r;
                try
                {

                    r = new HardBinding.PortSettings()
                    {
                        BaudRate = int.Parse(this.BaudRateField.Text),
                        DataBits = int.Parse(this.DataBitsField.Text),
                        DtrEnable = (bool)this.DtrEnabledField.IsChecked,
                        Encoding = GetEncoding(this.EncodingField.Text),
                        Parity = StringToParity(this.ParityField.Text),
                        ParityReplace = Byte.Parse(this.ParityReplaceField.Text),
                        RtsEnable = (bool)this.RtsEnabledField.IsChecked,
                        StopBits = StringToStopBits(this.StopBitsField.Text)
                    };

                }catch{
                    r = null;
                }

                return r;
            }
            set{
                // A null value is ignored, leaving the fields and _model unchanged.
                if (value != null)
                {
                    _model = value;
                    VisualizeModel();
                }
       }
        }

        /// <summary>
        /// Checks that baud rate is a non-negative int and parity replacement a byte from 0 to 255;
        /// data bits, encoding and the check boxes are not tested here.
        /// </summary>
        public bool ModelIsValid{
            get{
                try
                {
                    int brate = Int32.Parse(this.BaudRateField.Text);
                    if (brate < 0) return false;
                    byte ppR = byte.Parse(this.ParityReplaceField.Text);
                }catch{
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Turns every input field on or off together; it hides the inherited IsEnabled, so it
        /// applies only when called through this type.
        /// </summary>
        public bool IsEnabled{
            set{
                this.BaudRateField.IsEnabled = value;
                this.ParityReplaceField.IsEnabled = value;
                this.DataBitsField.IsEnabled = value;
                this.EncodingField.IsEnabled = value;
                this.ParityField.IsEnabled = value;
                this.StopBitsField.IsEnabled = value;
                this.RtsEnabledField.IsEnabled = value;
                this.DtrEnabledField.IsEnabled = value;
            }
        }

        /// <summary>
        /// Custom add and remove forward handlers to the private delegate v.
        /// </summary>
        public event Action onChangeValues
        {
            add { this.v += value; }
            remove { this.v -= value; }
        }

        /// <summary>
        /// Calls the attached handlers with no arguments, or does nothing when none are attached.
        /// </summary>
        private void OnChangeValues()
        {
            if (this.v != null)
                this.v();
        }

        // вывод данных на форму
        private void VisualizeModel()
        {
            // Parity and StopBits are written as enum names, which StringToParity and
            // StringToStopBits read back.
            this.BaudRateField.Text = this._model.BaudRate.ToString();
            this.ParityReplaceField.Text = this._model.ParityReplace.ToString();
            this.DataBitsField.Text = this._model.DataBits.ToString();
            this.EncodingField.Text = EncodingToString(this._model.Encoding);
            this.ParityField.Text = this._model.Parity.ToString();
            this.StopBitsField.Text = this._model.StopBits.ToString();
            this.RtsEnabledField.IsChecked = this._model.RtsEnable;
            this.DtrEnabledField.IsChecked = this._model.DtrEnable;
        }

        /// <summary>
        /// Produces the text the Model getter passes to GetEncoding; an encoding not listed gives
        /// an empty string, which that lookup cannot resolve, so the getter then returns null.
        /// </summary>
        private string EncodingToString(System.Text.Encoding enc)
        {
            if(enc.Equals(System.Text.Encoding.ASCII))
                return "ASCII";
            if(enc.Equals(System.Text.Encoding.UTF8))
                return "UTF-8";
            if(enc.Equals(System.Text.Encoding.UTF32))
                return "UTF-32";
            if(enc.Equals(System.Text.Encoding.UTF7))
                return "UTF-7";
            if(enc.Equals(System.Text.Encoding.Unicode))
                return "Unicode";
            if (enc.Equals(System.Text.Encoding.GetEncoding(866)))
                return "866";
            if (enc.Equals(System.Text.Encoding.GetEncoding(1251)))
                return "1251";

            return string.Empty;
        }

        /// <summary>
        /// Any text other than Odd, Even, Mark or Space, including an empty string, becomes
        /// Parity.None.
        /// </summary>
        private System.IO.Ports.Parity StringToParity(string arg)
        {
            if (arg == "Odd")
                return System.IO.Ports.Parity.Odd;
            else if (arg == "Even")
                return System.IO.Ports.Parity.Even;
            else if (arg == "Mark")
                return System.IO.Ports.Parity.Mark;
            else if (arg == "Space")
                return System.IO.Ports.Parity.Space;
            else // (arg == "None")
                return System.IO.Ports.Parity.None;
        }

        /// <summary>
        /// Text other than One, Two or OnePointFive maps to StopBits.None.
        /// </summary>
        private System.IO.Ports.StopBits StringToStopBits(string arg)
        {
            if (arg == "One")
                return System.IO.Ports.StopBits.One;
            else if (arg == "Two")
                return System.IO.Ports.StopBits.Two;
            else if (arg == "OnePointFive")
                return System.IO.Ports.StopBits.OnePointFive;
            else 
                return System.IO.Ports.StopBits.None;
        }

        /// <summary>
        /// Baud rate text written by VisualizeModel also raises this, so setting Model notifies
        /// listeners as well.
        /// </summary>
        private void BaudRateField_TextChanged(object sender, TextChangedEventArgs e)
        {
            OnChangeValues();
        }

        private void DataBitsField_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnChangeValues();
        }

        private void RtsEnabledField_Checked(object sender, RoutedEventArgs e)
        {
            OnChangeValues();
        }

        private void RtsEnabledField_Unchecked(object sender, RoutedEventArgs e)
        {
            OnChangeValues();
        }
    }
}

/*
 * A WPF window for editing SMS notification settings: which terminal events send a message, a
 * response interval, and the phone numbers to send to. The constructor loads a saved configuration
 * when a settings file exists, and Window_Activated copies it into the controls once, on first
 * activation. An on-screen keyboard and a backspace button edit whichever text box has focus. The
 * save button copies the checkbox states into EventsDictionary, checks the interval and the
 * numbers, then saves and closes; on any failure it shows a message and the window stays open.
 * Each error checkbox enables its paired resume checkbox, and unchecking it clears and disables
 * that checkbox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using UI.Controls;
using pelranix;

namespace windows
{
	/// <summary>
	/// Interaction logic for SMSSettingsWindow.xaml
	/// </summary>
	public partial class SMSSettingsWindow : Window
	{
		
	    /// <summary>
	    /// Replaced by the loaded configuration in the constructor when a settings file exists;
	    /// otherwise this fresh instance is edited and saved.
	    /// </summary>
	    pelranix.SMSConfig SMSConfiguration = new pelranix.SMSConfig();

		string PhoneNumberString = string.Empty;

	    string IntervalString = string.Empty;

		/// <summary>
		/// Makes Window_Activated fill the controls only once, so later activations do not
		/// overwrite the user's edits with the stored values.
		/// </summary>
		bool FieldsLoaded = false;
		
		public SMSSettingsWindow()
		{
			
			InitializeComponent();

			// When a file exists, the controls are not set here; Window_Activated fills them from
			// SMSConfiguration.
			if (pelranix.SMSConfig.IsExistsFile() == true)
			{ 
                SMSConfiguration = pelranix.SMSConfig.Load(); 
			}
			else
			{
				TermStop_checkBox.IsChecked=false;
				ValidatorError_checkBox.IsChecked = false;
                PrinterError_checkBox.IsChecked = false;
                ConnectionError_checkBox.IsChecked = false;
				PhoneNumberText.Text = string.Empty;
				IntervalText.Text = string.Empty;
			}
		}

		/// <summary>
		/// Appends a key from the on-screen keyboard to the focused box and moves the caret to the
		/// end. The phone box accepts digits, ';' and '+', and the interval box accepts digits
		/// only.
		/// </summary>
		private void nKeyboard_onKeyboardClick(string key)
		{
				if (this.PhoneNumberText.IsFocused == true)
				{
					if (Char.IsDigit(key[0]) || key == ";" || key == "+")
					{
						this.PhoneNumberText.Text += key;
						this.PhoneNumberText.SelectionStart = PhoneNumberText.Text.Length;
					}

				}
				if (this.IntervalText.IsFocused == true)
				{
					if (Char.IsDigit(key[0]))
					{
						this.IntervalText.Text += key;
						this.IntervalText.SelectionStart = IntervalText.Text.Length;
					}
				}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Removes the last character of the focused box; an empty box is left unchanged.
		/// </summary>
		private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (this.PhoneNumberText.IsFocused == true)
			{
				if (PhoneNumberText.Text.Length != 0)
				{
					this.PhoneNumberText.Text = this.PhoneNumberText.Text.Substring(0, PhoneNumberText.Text.Length - 1);
					this.PhoneNumberText.SelectionStart = PhoneNumberText.Text.Length;
				}
			}
			if (this.IntervalText.IsFocused == true)
			{
				if (IntervalText.Text.Length != 0)
				{
					this.IntervalText.Text = this.IntervalText.Text.Substring(0, IntervalText.Text.Length - 1);
					this.IntervalText.SelectionStart = IntervalText.Text.Length;
				}
			}
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                // Reading .Value throws when a checkbox is indeterminate (null); the catch turns
                // that into a prompt and aborts the save.
                SMSConfiguration.EventsDictionary["TerminalStop"] = TermStop_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["TerminalResume"] = TermResume_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["ValidatorError"] = ValidatorError_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["ValidatorResume"] = ValidatorResume_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["PrinterError"] = PrinterError_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["PrinterResume"] = PrinterResume_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["ConnectionError"] = ConnectionError_checkBox.IsChecked.Value;
				SMSConfiguration.EventsDictionary["ConnectionResume"] = ConnectionResume_checkBox.IsChecked.Value;
			}
			catch
			{
				MessageBox.Show("Проверьте введенные данные");
				return;
			}

			// The interval is parsed only when a connection event is selected. uint.Parse rejects
			// empty, negative or non-numeric text, for example "30" gives 30 while "-5" fails.
			if (ConnectionError_checkBox.IsChecked == true || ConnectionResume_checkBox.IsChecked == true)
			{
				try
				{
					SMSConfiguration.TimeToResponce = uint.Parse(IntervalText.Text);
				}
				catch
				{
					MessageBox.Show("Введите корректные значения времени");
                    return;
				}
			}
			// Splitting on ';' and space leaves empty entries for trailing or doubled separators,
			// for example "+12345678901;" gives the number and "". Empty entries are skipped by
			// the check below.
			char[] Delimiters = new char[]{';',' '};
			string[] Numbers = PhoneNumberText.Text.Split(Delimiters);
			foreach(string s in Numbers)
			{
				if(string.IsNullOrEmpty(s) == false)
				{
				// A number must be exactly 12 characters and start with '+'. The digit loop begins
				// at index 2, so the character at index 1 is not tested.
				if (s[0] != '+' || s.Length != 12)
				{
					MessageBox.Show("Введен некорректный номер");
					return;
				}
				for (int i = 2; i < s.Length; i++)
				{
					if (char.IsDigit(s[i]) == false)
					{
						MessageBox.Show("Введен некорректный номер");
						return;
					}
				}
				}
			}

			// The stored array is the raw split result, including any empty entries.
			SMSConfiguration.NumbersToDial = Numbers;
            
			try
			{
				// A save failure is logged and shown, and the window stays open so the user can
				// retry.
				pelranix.SMSConfig.Save(SMSConfiguration);
			}
			catch
			{
				pelranix.Logs.AddToProgrammerLog("Ошибка при сохранении конфигурации SMS");
				MessageBox.Show("Ошибка при сохранении конфигурации SMS");
				return;
			}

			this.Close();
		}

		private void TermStop_checkBox_Checked(object sender, RoutedEventArgs e)
		{
			TermResume_checkBox.IsEnabled = true;
		}

		private void TermStop_checkBox_Unchecked(object sender, RoutedEventArgs e)
		{
			TermResume_checkBox.IsChecked = false;
			TermResume_checkBox.IsEnabled = false;
		}

		private void ValidatorError_checkBox_Checked(object sender, RoutedEventArgs e)
		{
			ValidatorResume_checkBox.IsEnabled = true;
		}

		private void ValidatorError_checkBox_Unchecked(object sender, RoutedEventArgs e)
		{
			ValidatorResume_checkBox.IsChecked = false;
			ValidatorResume_checkBox.IsEnabled = false;
		}

		private void PrinterError_checkBox_Checked(object sender, RoutedEventArgs e)
		{
			PrinterResume_checkBox.IsEnabled = true;
		}

		private void PrinterError_checkBox_Unchecked(object sender, RoutedEventArgs e)
		{
			PrinterResume_checkBox.IsChecked = false;
			PrinterResume_checkBox.IsEnabled = false;
		}

		/// <summary>
		/// Enabling connection alerts also enables the interval box and shows the stored interval
		/// in it.
		/// </summary>
		private void ConnectionError_checkBox_Checked(object sender, RoutedEventArgs e)
		{
			ConnectionResume_checkBox.IsEnabled = true;
			IntervalText.IsEnabled = true;
			try
			{
				IntervalText.Text = SMSConfiguration.TimeToResponce.ToString();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Clearing the interval here means that checking the box again reloads it from
		/// SMSConfiguration.
		/// </summary>
		private void ConnectionError_checkBox_Unchecked(object sender, RoutedEventArgs e)
		{
			ConnectionResume_checkBox.IsChecked = false;
			ConnectionResume_checkBox.IsEnabled = false;
			IntervalText.Text = string.Empty;
			IntervalText.IsEnabled = false;
		}



		/// <summary>
		/// Setting IsChecked here can raise the Checked handlers. All the dictionary lookups share
		/// one try, so a missing key silently skips the assignments after it.
		/// </summary>
		private void Window_Activated(object sender, EventArgs e)
		{
			if (FieldsLoaded)
				return;
			FieldsLoaded = true;
			try
			{
			TermResume_checkBox.IsChecked = SMSConfiguration.EventsDictionary["TerminalResume"];
			TermStop_checkBox.IsChecked = SMSConfiguration.EventsDictionary["TerminalStop"];
			ValidatorResume_checkBox.IsChecked = SMSConfiguration.EventsDictionary["ValidatorResume"];
			ValidatorError_checkBox.IsChecked = SMSConfiguration.EventsDictionary["ValidatorError"];
			PrinterResume_checkBox.IsChecked = SMSConfiguration.EventsDictionary["PrinterResume"];
			PrinterError_checkBox.IsChecked = SMSConfiguration.EventsDictionary["PrinterError"];
			ConnectionResume_checkBox.IsChecked = SMSConfiguration.EventsDictionary["ConnectionResume"];
			ConnectionError_checkBox.IsChecked = SMSConfiguration.EventsDictionary["ConnectionError"];
			IntervalText.Text = SMSConfiguration.TimeToResponce.ToString();
			}
			catch
			{
			}
			try
			{
			PhoneNumberText.Text = string.Empty;
			// Rebuilds the text with ';' after each non-empty number, for example ["+12345678901",
			// ""] gives "+12345678901;".
			foreach(string s in SMSConfiguration.NumbersToDial)
			{
				if(string.IsNullOrEmpty(s) == false)
				PhoneNumberText.Text += (s + ";");
			}
			}
			catch
			{
			}
			// Enabled states are set explicitly because the Unchecked handlers do not run when a
			// checkbox starts and stays false.
			if (TermStop_checkBox.IsChecked == false)
			{
				TermResume_checkBox.IsEnabled = false;
			}
			else
			{
				TermResume_checkBox.IsEnabled = true;
			}
			if (ValidatorError_checkBox.IsChecked == false)
			{
				ValidatorResume_checkBox.IsEnabled = false;
			}
			else
			{
				ValidatorResume_checkBox.IsEnabled = true;
			}
			if (PrinterError_checkBox.IsChecked == false)
			{
				PrinterResume_checkBox.IsEnabled = false;
			}
			else
			{
				PrinterResume_checkBox.IsEnabled = true;
			}
			if (ConnectionError_checkBox.IsChecked == false)
			{
				ConnectionResume_checkBox.IsEnabled = false;
				IntervalText.Text = string.Empty;
				IntervalText.IsEnabled = false;
			}
			else
			{
				ConnectionResume_checkBox.IsEnabled = true;
				IntervalText.IsEnabled = true;
			}

		}
		/// <summary>
		/// Blocks typed text containing anything other than digits and '-'. The regex matches
		/// disallowed characters, so "5" passes and "a" is rejected.
		/// </summary>
		private void IntervalText_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !IsTextAllowed(e.Text);
		}
		private static bool IsTextAllowed(string text)
		{
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9-]+"); //regex that matches disallowed text
			return !regex.IsMatch(text);
		}
		private static bool IsTextAllowed1(string text)
		{
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9+;-]+"); //regex that matches disallowed text
			return !regex.IsMatch(text);
		}
		/// <summary>
		/// The phone box accepts typed digits, '+', ';' and '-'.
		/// </summary>
		private void PhoneNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !IsTextAllowed1(e.Text);
		}
	}
}

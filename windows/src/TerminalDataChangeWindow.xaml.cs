/*
 * Lets an operator replace the terminal's stored phone number, login and password after entering
 * the current ones. Input comes from the physical keyboard, filtered by the preview handlers, or
 * from an on-screen keyboard whose keys are appended to the focused field. A backspace button
 * removes the last character of the focused field. On accept, the old values are checked against
 * TerminalData and the new password against its confirmation. TerminalData is then saved with the
 * new credentials, and its other stored figures are carried over.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using pelranix;

namespace windows
{
	public partial class TerminalDataChangeWindow : Window
	{
		public TerminalDataChangeWindow()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Проверка телефонного номера на допустимые значения
		/// </summary>
		private static bool IsTextAllowed(string text)
		{
			// The pattern matches any run of characters other than digits, '.' and '-', so "12-3"
			// is allowed and "12a" is not.
			Regex regex = new Regex("[^0-9.-]+");
			return !regex.IsMatch(text);
		}
		/// <summary>
		/// Проверка ввода только цифр
		/// </summary>
		private void PhoneNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Setting Handled to true stops the typed text from reaching the box.
			e.Handled = !IsTextAllowed(e.Text);
		}
		/// <summary>
		/// Проверка нажатия кнопок экранной клавиатуры
		/// </summary>
		private void nKeyboard_onKeyboardClick(string key)
		{
			// Если стоит фокус на поле "Старый номер телефона" и длинна номера меньше 10 и вводимый символ - это цифра
			if (OldPhoneNumberText.IsFocused && OldPhoneNumberText.Text.Length < 10 && char.IsDigit(key[0]))
			{
				// Only the first character of key is tested, and the 10-character cap matches the
				// length AccountNumber formats. The name and password fields take any key without
				// a limit.
				OldPhoneNumberText.Text += key;	// то добавить в текстовое поле нажатую кнопки
				// Assigning Text sends the caret back to the start, so it is moved after the last
				// character again.
				OldPhoneNumberText.SelectionStart = OldPhoneNumberText.Text.Length;
			}
			if (OldNameUserText.IsFocused) // Если поле "Старый логин" в фокусе
			{
				OldNameUserText.Text += key;
				OldNameUserText.SelectionStart = OldNameUserText.Text.Length;
			}
			if (OldPasswordText.IsFocused)// Если поле "Старый пароль" в фокусе
			{
				OldPasswordText.Password += key;
				// PasswordBox has no public caret position, so SetSelection moves the caret to the
				// end instead.
				SetSelection(OldPasswordText, OldPasswordText.Password.Length, 0);
			}
			if (NewPhoneNumberText.IsFocused && NewPhoneNumberText.Text.Length < 10 && char.IsDigit(key[0]))
			{
				NewPhoneNumberText.Text += key;
				NewPhoneNumberText.SelectionStart = NewPhoneNumberText.Text.Length;
			}
			if (NewNameUserText.IsFocused)
			{
				NewNameUserText.Text += key;
				NewNameUserText.SelectionStart = NewNameUserText.Text.Length;
			}
			if (NewPasswordText.IsFocused)
			{
				NewPasswordText.Password += key;
				SetSelection(NewPasswordText, NewPasswordText.Password.Length, 0);
			}
			if (PasswordConfirmText.IsFocused)
			{
				PasswordConfirmText.Password += key;
				SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
			}
		}
		/// <summary>
		/// Метод проверки какое поле стоит в фокусе и удаление крайнего символа, для кнопки Удалить
		/// </summary>
		private void backSpaceBtn_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Each branch trims only a non-empty field, because Substring with a length of -1
			// would throw.
			if (OldPhoneNumberText.IsFocused && OldPhoneNumberText.Text.Length != 0)
			{
				OldPhoneNumberText.Text = OldPhoneNumberText.Text.Substring(0, OldPhoneNumberText.Text.Length - 1);
				OldPhoneNumberText.SelectionStart = OldPhoneNumberText.Text.Length;
			}
			if (NewPhoneNumberText.IsFocused && NewPhoneNumberText.Text.Length != 0)
			{
				NewPhoneNumberText.Text = NewPhoneNumberText.Text.Substring(0, NewPhoneNumberText.Text.Length - 1);
				NewPhoneNumberText.SelectionStart = NewPhoneNumberText.Text.Length;
			}
			if (OldNameUserText.IsFocused && OldNameUserText.Text.Length != 0)
			{
				OldNameUserText.Text = OldNameUserText.Text.Substring(0, OldNameUserText.Text.Length - 1);
				OldNameUserText.SelectionStart = OldNameUserText.Text.Length;
			}
			if (NewNameUserText.IsFocused && NewNameUserText.Text.Length != 0)
			{
				NewNameUserText.Text = NewNameUserText.Text.Substring(0, NewNameUserText.Text.Length - 1);
				NewNameUserText.SelectionStart = NewNameUserText.Text.Length;
			}
			if (OldPasswordText.IsFocused && OldPasswordText.Password.Length != 0)
			{
				OldPasswordText.Password = OldPasswordText.Password.Substring(0, OldPasswordText.Password.Length - 1);
				SetSelection(OldPasswordText, OldPasswordText.Password.Length, 0);
			}
			if (NewPasswordText.IsFocused && NewPasswordText.Password.Length != 0)
			{
				NewPasswordText.Password = NewPasswordText.Password.Substring(0, NewPasswordText.Password.Length - 1);
				SetSelection(NewPasswordText, NewPasswordText.Password.Length, 0);
			}
			if (PasswordConfirmText.IsFocused && PasswordConfirmText.Password.Length != 0)
			{
				PasswordConfirmText.Password = PasswordConfirmText.Password.Substring(0, PasswordConfirmText.Password.Length - 1);
				SetSelection(PasswordConfirmText, PasswordConfirmText.Password.Length, 0);
			}
		}
		/// <summary>
		/// Вытаскивание приватного метода установки фокуса и установка фокуса элемента выбора пароля для ввода новых значений
		/// </summary>
		private void SetSelection(PasswordBox passwordBox, int start, int length)
		{
			// Finds the non-public instance Select method by reflection and invokes it with start
			// and length. A length of 0 puts the caret at start with nothing selected.
			passwordBox.GetType().GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
		}
		/// <summary>
		/// Проверка на пустоту полей
		/// </summary>
		private bool IsTextBlockEmpty()
		{
			// The form counts as empty if any one of the seven fields is null or empty.
			if (String.IsNullOrEmpty(OldPhoneNumberText.Text) || String.IsNullOrEmpty(OldNameUserText.Text) || String.IsNullOrEmpty(OldPasswordText.Password) ||
				String.IsNullOrEmpty(NewPhoneNumberText.Text) || String.IsNullOrEmpty(NewNameUserText.Text) || String.IsNullOrEmpty(NewPasswordText.Password) ||
				String.IsNullOrEmpty(PasswordConfirmText.Password)) 
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Принять измененные данных
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			if (!IsTextBlockEmpty())
			{
				// The stored phone is compared with the formatted form of the typed number, so ten
				// typed digits match only a stored "(xxx)xxx-xx-xx" value. Login and password must
				// match exactly.
				if (pelranix.TerminalData.Data.Secret_phone == AccountNumber(OldPhoneNumberText.Text) &&
					pelranix.TerminalData.Data.Login == OldNameUserText.Text &&
					pelranix.TerminalData.Data.Secret_password == OldPasswordText.Password)
				{
					// Если новый пароль и пароль подтверждения совпадают
					if (NewPasswordText.Password == PasswordConfirmText.Password)
					{
						// These values are read and passed back unchanged, so saving the new
						// credentials keeps the terminal's transaction, receipt and balance
						// figures.
						long Last_transaction = pelranix.TerminalData.Data.Last_transaction;
						long Last_receipt = pelranix.TerminalData.Data.Last_receipt;
						decimal Account = pelranix.TerminalData.Data.Account;
						decimal Overdraft = pelranix.TerminalData.Data.Overdraft;
						pelranix.TerminalData.SaveData(
								pelranix.PersonData.Data.Terminal_id,
								Last_transaction,
								Last_receipt,
								Account,
								Overdraft,
								AccountNumber(NewPhoneNumberText.Text),
								NewPasswordText.Password,
								false,
								NewNameUserText.Text,
								false
								);
						// The window closes only after a successful save; each failed check shows
						// a message and keeps the entries.
						Close();
					}
					else
					{
						MessageBox.Show("Пароль и подтверждение пароля не совпадают!");
					}
				}
				else
				{
					MessageBox.Show("Введены не верные старые данные");
				}
			}
			else
			{
				MessageBox.Show("Заполните, пожалуйста, поля ввода!");
			}
		}
		/// <summary>
		/// Метод формирования телефонного номера
		/// </summary>
		public string AccountNumber(string number)
		{
			// Input that is not exactly 10 characters long is returned as typed.
			if (number.Length != 10)
				return number;

			// For example, "1234567890" becomes "(123)456-78-90".
			return "(" + number.Substring(0, 3) + ")" + number.Substring(3, 3) + "-" + number.Substring(6, 2) + "-" + number.Substring(8, 2);
		}
		/// <summary>
		/// Отмена
		/// </summary>
		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Проверка ввода только цифр
		/// </summary>
		private void OldPhoneNumberText_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !IsTextAllowed(e.Text);
		}

	}
}

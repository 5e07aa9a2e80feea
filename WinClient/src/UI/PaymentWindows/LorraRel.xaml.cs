/*
 * Payment page where a phone number is typed into a masked template whose '*' marks are unfilled
 * digit slots. The constructor blocks copy, paste and drag on the phone and amount boxes, and in
 * Edit mode it loads an existing payment. The key handlers take over all typing in the phone box:
 * they write digits into '*' slots and put '*' back on erase. Editing either amount box recomputes
 * the other box and the commission label. Validate checks the phone and both amounts, InitField
 * turns the fields into AccountNumber, AmountFrom and AmountTo, and LorraRelRegisterRequest sends
 * AccountNumber to a web service.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ClientServer;
using WinClient.Core;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using pelranix;
using System;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Interaction logic for LorraRel.xaml
    /// </summary>
    public partial class LorraRel : PaymentPage
    {
        /// <summary>
        /// Provider that changeProviderButton_Click switches the page to, unless it is blocked.
        /// </summary>
        private ProviderItem RecognizeItem { get; set; }
        /// <summary>
        /// Инициализация страницы п/п для провайдера Кит
        /// </summary>
        /// <param name="providerItem">Провайдер</param>
        public LorraRel(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            // Named controls exist only after InitializeComponent, so every step below must follow
            // it.
            InitializeComponent();

            // установка фокуса на поле ввода телефона
            this.phoneNumberTB.Focus();

            // начальное значение поля
            phoneNumberTB.Text = PaymentHelper.DefaultPhone;

            /* отключение копирования / вставки / драг
             * для номера телефона, суммы перевода, комиссии, сумму получателя
             */
            DataObject.AddCopyingHandler(this.phoneNumberTB, this.NoCopyPaste); // копировать
            // The copying event fires both for a clipboard copy and for the start of a drag;
            // NoDragCopy cancels only the drag case.
            DataObject.AddCopyingHandler(this.phoneNumberTB, this.NoDragCopy); // драг
            DataObject.AddPastingHandler(this.phoneNumberTB, this.NoCopyPaste); // вставить
            DataObject.AddCopyingHandler(this.paymentFromClient, this.NoCopyPaste);
            DataObject.AddCopyingHandler(this.paymentFromClient, this.NoDragCopy);
            DataObject.AddPastingHandler(this.paymentFromClient, this.NoCopyPaste);
            DataObject.AddCopyingHandler(this.paymentToAmount, this.NoCopyPaste);
            DataObject.AddCopyingHandler(this.paymentToAmount, this.NoDragCopy);
            DataObject.AddPastingHandler(this.paymentToAmount, this.NoCopyPaste);

            // Runs after the default phone is set, so an edited payment's values replace the
            // defaults.
            if (PageType == PageType.Edit)
            {
                FillFields(this.EditedPayment);
            }

            InicNavigationPanel(this.navigationPanel);
            InicCommissionImage(this.commissionImage); // инициализация изображения с калькулятором
            InicAddToTopImage(this.addTopImage);
            InicPreviewImage(this.previewImage);

            // Registers the wallet for the entered phone number as this page's LorraRel request.
            LorraRelRequest = LorraRelRegisterRequest;
        }

        /// <summary>
        /// Clears the phone error text only while the phone still has a '*' slot; otherwise the
        /// text is left as it is.
        /// </summary>
        private void CheckPhone()
        {
            if (phoneNumberTB.Text.IndexOf('*') != -1)
            {
                errorMessage.Text = string.Empty;
            }
        }

        /// <summary>
        /// Проверка корректности данных
        /// </summary>
        /// <returns></returns>
        protected override bool Validate()
        {
            // Every check runs with no early return, so all error labels are filled in one pass
            // while valid records any failure.
            bool valid = true;

            // если в поле ввода "*"
            if (phoneNumberTB.Text.Contains("*"))
            {
                errorMessage.Text = "Введите номер телефона";
                valid = false;
            }

            // проверка суммы, указанной клиентом
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;

            if (string.IsNullOrEmpty(paymentFromClient.Text))
            {
                valid = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                decimal value;
                // A negative value fails; zero passes this branch and is then judged by the
                // minimum. The maximum is checked before the minimum, so only one limit message
                // shows at a time.
                bool success = DecimalParser.TryParse(paymentFromClient.Text, out value);
                if (!success)
                {
                    paymentFromClientError.Content = "Должно быть числом";
                    valid = false;
                }
                else if (value < 0)
                {
                    paymentFromClientError.Content = "Должно быть положительным";
                    valid = false;
                    success = false;
                }
                else if (value > ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    valid = false;
                }
                else if (value < ProviderItem.MinPaymentSumm)
                {
                    paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    valid = false;
                }
            }

            // проверка суммы для зачисления
            if (string.IsNullOrEmpty(paymentToAmount.Text))
            {
                valid = false;
                paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                decimal value;
                bool success = DecimalParser.TryParse(paymentToAmount.Text, out value);
                if (!success)
                {
                    paymentToAmountError.Content = "Должно быть числом";
                    valid = false;
                }
                else if (value < 0)
                {
                    paymentToAmountError.Content = "Должно быть положительным";
                    valid = false;
                    success = false;
                }
                else if (value > ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    valid = false;
                }
                else if (value < ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Отключение копирования / вставки
        /// </summary>
        private void NoCopyPaste(object sender, DataObjectEventArgs e)
        {
            // Cancels the copy or paste command, so nothing reaches or leaves the clipboard.
            e.CancelCommand();
        }

        /// <summary>
        /// Отключение драг-н-дроп
        /// </summary>
        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            // IsDragDrop is true only when the copy comes from a drag, so keyboard copies reach
            // NoCopyPaste instead.
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Инициализация полей страницы
        /// </summary>
        protected override void InitField()
        {
            // номер счета получателя
            AccountNumber = phoneNumberTB.Text.
                Replace(" ", "").
                Replace("(", "").
                Replace(")", "").
                Replace("-", "");
            // сумма для зачисления
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            // сумма, которую отправляет клиент
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        /// <summary>
        /// Fills the phone through the template and the amounts with ToString, which follows the
        /// current culture's number format.
        /// </summary>
        private void FillFields(PaymentDto payment)
        {
            phoneNumberTB.Text = payment.AccountNumber.FillTemplate(PaymentHelper.DefaultPhone);

            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        /// <summary>
        /// Handled is set first, so the box never inserts the typed text itself and every change
        /// below is made by hand. With one character selected, a '*' or digit there is overwritten;
        /// any other selected character is left unchanged. With no selection, the first '*' is
        /// filled. Example: "(1**) ..." with 5 typed becomes "(15*) ..." and the caret moves to
        /// index 3. Longer selections change nothing, but the caret still moves one place right.
        /// </summary>
        private void phoneNumberTB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // нельзя писать в телефон напрямую, подправляем текст сами
            e.Handled = true;

            // проверяем, что введена одна цифра
            if (e.Text.Length != 1)
            {
                return;
            }
            if (!char.IsDigit(e.Text[0]))
            {
                return;
            }

            // где была каретка до изменений
            int oldCaretIndex = phoneNumberTB.CaretIndex;

            // если выделен одни символ
            if (phoneNumberTB.SelectionLength == 1)
            {
                // Selecting a template character such as '(' or '-' leaves the text alone.
                if (phoneNumberTB.Text[phoneNumberTB.SelectionStart] == '*' ||
                    char.IsDigit(phoneNumberTB.Text[phoneNumberTB.SelectionStart]))
                {
                    oldCaretIndex = phoneNumberTB.SelectionStart;
                    phoneNumberTB.Text = phoneNumberTB.Text.Substring(0, phoneNumberTB.SelectionStart) +
                        e.Text[0] + phoneNumberTB.Text.Substring(phoneNumberTB.SelectionStart + 1);
                }
            }
            else if (phoneNumberTB.SelectionLength == 0)
            {
                // попробуем найти * в строке
                int indexOfAsterics = phoneNumberTB.Text.IndexOf('*');

                if (indexOfAsterics != -1)
                {
                    oldCaretIndex = indexOfAsterics;
                    phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(indexOfAsterics, e.Text);
                }
            }

            // The caret is placed one past the written digit so the next digit lands in the
            // following slot.
            phoneNumberTB.CaretIndex = oldCaretIndex + 1;

            CheckPhone();
        }

        private void phoneNumberTB_KeyDown(object sender, KeyEventArgs e)
        {
	        // Return and Tab only move focus to the client amount and are not passed on.
	        if (e.Key == Key.Return || e.Key == Key.Tab)
	        {
                paymentFromClient.Focus();
		        e.Handled = true;
		        return;
	        }

            // Backspace puts a '*' back in place of the digit left of the caret and moves the
            // caret onto it. If that character is part of the template, the nearest digit further
            // left is cleared instead. At index 0 nothing changes.
            if (e.Key == Key.Back)
            {
                int oldCaretIndex = phoneNumberTB.CaretIndex;

                if (oldCaretIndex != 0)
                {
                    // если digit, то замена
                    if (Char.IsDigit(phoneNumberTB.Text[oldCaretIndex - 1]))
                    {
                        phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(oldCaretIndex - 1, "*");
                        oldCaretIndex--;
                    }
                    // если не digit
                    else
                    {
                        // ищем последнее число и заменяем its
                        int indexLastDigit = phoneNumberTB.Text.Substring(0, oldCaretIndex).LastIndexOfAny("0123456789".ToCharArray());
                        if (indexLastDigit != -1)
                        {
                            phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(indexLastDigit, "*");
                            oldCaretIndex = indexLastDigit;
                        }
                    }
                }

                e.Handled = true;
                phoneNumberTB.CaretIndex = oldCaretIndex;

                CheckPhone();
                return;
            }

            // Delete resets the whole number to an empty template and keeps the caret where it
            // was.
            if (e.Key == Key.Delete)
            {
                int oldCaretIndex = phoneNumberTB.CaretIndex;

                phoneNumberTB.Text = "(***) ***-**-**";
                e.Handled = true;

                phoneNumberTB.CaretIndex = oldCaretIndex;
                CheckPhone();
                return;
            }

            // Blocks every key except digits and arrow, Home and End keys; digits go on to
            // PreviewTextInput, which does the real edit.
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) &&
                e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Home && e.Key != Key.End && e.Key != Key.Tab)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// A new client amount makes the base page recompute the recipient amount and the
        /// commission label.
        /// </summary>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        protected override string GlobalError
        {
            set
            {
                globalError.Content = value;
            }
        }

        /// <summary>
        /// Return moves on to the recipient amount only once a client amount has been typed.
        /// </summary>
        private void paymentFromClient_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !string.IsNullOrEmpty(paymentFromClient.Text))
            {
                paymentToAmount.Focus();
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку изменения провайдера
        /// </summary>
        private void changeProviderButton_Click(object sender, RoutedEventArgs e)
        {
            // Any exception in this handler is caught and dropped, so only the steps that ran
            // before it take effect.
            try
            {
                if (RecognizeItem.IsBlocked)
                {
                    MessageBox.Show("Провайдер отключен");
                    return;
                }
                else
                {
                    ProviderItem = RecognizeItem;
                }

                // The button is hidden and the error cleared only after a successful switch; a
                // blocked provider only shows a message.
                changeProviderButton.Visibility = Visibility.Hidden;
                errorMessage.Text = string.Empty;
            }
            catch (Exception)
            {

            }
        }



        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Adds this provider's VisualizationID to the list held by the instance the factory
            // returns.
            ITOPProviderBase topp = TOPProviderBaseFactory.GetInstance();
            topp.Add(ProviderItem.VisualizationID);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Sends AccountNumber, as last set by InitField, to the web service. The result is unused
        /// and any exception is swallowed, so a failed call never stops the page.
        /// </summary>
        protected void LorraRelRegisterRequest()
        {
            try
            {
                var wrapper = new WinClient.WebServices.WebServiceWrapper();
                var result = wrapper.RegisterValnoRen(AccountNumber);
            }
            catch
            { }

        }

        /// <summary>
        /// Shows the phone as typed, mask characters and any '*' included.
        /// </summary>
        public override System.Collections.Generic.IDictionary<string, string> GetReadableValues()
        {
            var result = new System.Collections.Generic.Dictionary<string, string>
            {
                { "Номер телефона", this.phoneNumberTB.Text}
            };
            return result;
        }
    }
}

/*
 * Payment page for a mobile top-up where the provider comes from the typed phone number rather
 * than from a chosen item. The phone box holds a fixed-length mask with '*' placeholders, such as
 * the one Delete restores. The PreviewTextInput and KeyDown handlers write digits into it or turn
 * them back into '*'. After each edit, CheckPhone tries to recognize a complete number and sets or
 * clears ProviderItem, which enables or disables the navigation buttons. Validate checks both
 * amount boxes against that provider's limits, and InitField strips the mask characters to build
 * AccountNumber.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using WinClient.Core;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.UI.Helpers;
using WinClient.UI;
using pelranix;

using ClientServer;

#endregion

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Окно Any Mobile
    /// </summary>
    public partial class AnyMobile : PaymentPage
    {
        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public AnyMobile()
            : base(null, PageType.Pay, null)
        {
            InitializeComponent();

            // The phone box starts with PaymentHelper.DefaultPhone and gets focus, so typing can
            // begin right away.
            this.phoneNumberTB.Focus();
            this.phoneNumberTB.Text = Core.PaymentHelper.DefaultPhone;

            // Copy and paste are cancelled on the phone box and, below, on both amount boxes, so
            // values must be entered key by key.
            DataObject.AddCopyingHandler(this.phoneNumberTB, NoCopyPaste);
            DataObject.AddCopyingHandler(this.phoneNumberTB, NoDragCopy);
            DataObject.AddPastingHandler(this.phoneNumberTB, NoCopyPaste);

            DataObject.AddCopyingHandler(this.paymentFromClient, NoCopyPaste);
            DataObject.AddCopyingHandler(this.paymentFromClient, NoDragCopy);
            DataObject.AddPastingHandler(this.paymentFromClient, NoCopyPaste);

            DataObject.AddCopyingHandler(this.paymentToAmount, NoCopyPaste);
            DataObject.AddCopyingHandler(this.paymentToAmount, NoDragCopy);
            DataObject.AddPastingHandler(this.paymentToAmount, NoCopyPaste);

            // Both navigation buttons start disabled. CheckPhone enables them only after a
            // provider has been found for the number.
            this.navigationPanel.IsLeftBtnEnabled = false;
            this.navigationPanel.IsCenterBtnEnabled = false;

            // Passes the panel and the commission, check, top and preview images to the
            // PaymentPage helpers of the base class.
            InicNavigationPanel(this.navigationPanel);
            InicCommissionImage(this.commissionImage);
            InicCheckImage(this.chkImage, this.chkResultImage);
            InicAddToTopImage(this.addTopImage);
            InicPreviewImage(this.previewImage);
        } 

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Провераяет работает ли API с телефонным номером
        /// </summary>
        private void CheckPhone()
        {
            // A remaining '*' means the mask is not filled yet, so recognition is attempted only
            // for a complete number.
            if (!this.phoneNumberTB.Text.Contains("*"))
            {
                // Only spaces are removed here, unlike InitField. For example, "(912) 345-67-89"
                // becomes "(912)345-67-89" before it is given to NumberRecognizer.
                string phone = this.phoneNumberTB.Text.Replace(" ", "");
                string service_id;
                
                bool ifRecognized = new NumberRecognizer().RecognizeNumber(phone, out service_id);
                if (ifRecognized)
                {
                    var data = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(service_id);

                    // The controls are unlocked only when recognition succeeds and the data layer
                    // also has a provider for the returned service id.
                    if (data != null)
                    {
                        // Validate's min/max checks and button1_Click both read ProviderItem.
                        ProviderItem = data;
                        //Показываем и разблокируем кнопки и там где надо скрываем то что не нужно
                        this.navigationPanel.IsLeftBtnEnabled = true;
                        this.navigationPanel.IsCenterBtnEnabled = true;
                        this.addTopImage.Visibility = Visibility.Visible;
                        this.chkImage.Visibility = Visibility.Visible;
                        this.chkResultImage.Visibility = Visibility.Visible;
                        // Clearing the result image drops the outcome of any earlier check.
                        this.chkResultImage.Source = null;
                        this.errorMessage.Text = string.Empty;
                        // Returning here skips the reset block below, which would otherwise clear
                        // the provider just found.
                        return;
                    }
                }

                // Reached when recognition fails or no provider matches. Control then falls
                // through to the reset block.
                errorMessage.Text = "Не удалось распознать номер";
            }
            else
            {
                // An incomplete number hides the check images and clears the message instead of
                // showing an error.
                this.chkImage.Visibility = Visibility.Hidden;
                this.chkResultImage.Visibility = Visibility.Hidden;            
                this.errorMessage.Text = string.Empty;                
            }

            // An incomplete or unrecognized number drops any earlier provider. So editing one
            // digit of a valid number disables payment until it is recognized again.
            if (ProviderItem != null)
            {
                //Блокируем и скрываем кнопки в методе CheckPhone
                this.navigationPanel.IsLeftBtnEnabled = false;
                this.navigationPanel.IsCenterBtnEnabled = false;
                this.addTopImage.Visibility = Visibility.Hidden;

                ProviderItem = null;
            }
        }

        /// <summary>
        /// Проверяет корректность заполнения полей
        /// </summary>
        /// <returns>корректность заполнения полей (пороки согласования оставляем на потом)</returns>
        protected override bool Validate()
        {
            // Every check runs and sets its own message instead of stopping at the first failure,
            // so all errors appear at once.
            bool isValid = true;
            if (this.phoneNumberTB.Text.Contains("*"))
            {
                this.errorMessage.Text = "Введите номер телефона";
                isValid = false;
            }

            // Old amount errors are cleared before re-checking. The phone message in errorMessage
            // is left to CheckPhone except for the '*' case above.
            this.paymentFromClientError.Content = string.Empty;
            this.paymentToAmountError.Content = string.Empty;

            //Paymet amount validation
            if (string.IsNullOrEmpty(this.paymentFromClient.Text))
            {
                isValid = false;
                this.paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                decimal amount;
                bool isCorrect = DecimalParser.TryParse(this.paymentFromClient.Text, out amount);
                if (!isCorrect)
                {
                    this.paymentFromClientError.Content = "Неверное значение";
                    isValid = false;
                }
                else if (amount < (decimal)0.0)
                {
                    this.paymentFromClientError.Content = "Неверное значение";
                    isValid = false;
                    isCorrect = false;
                }
                else if (amount > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    this.paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amount < (decimal)ProviderItem.MinPaymentSumm)
                {
                    this.paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }

            //Small payment amount validation
            if (string.IsNullOrEmpty(this.paymentToAmount.Text))
            {
                isValid = false;
                this.paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                decimal amount;
                bool isCorrect = DecimalParser.TryParse(this.paymentToAmount.Text, out amount);
                if (!isCorrect)
                {
                    this.paymentToAmountError.Content = "Неверное значение";
                    isValid = false;
                }
                else if (amount < (decimal)0.0)
                {
                    this.paymentToAmountError.Content = "Неверное значение";
                    isValid = false;
                    isCorrect = false;
                }
                else if (amount > (decimal)ProviderItem.MaxPaymentSumm)
                {
                    this.paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    isValid = false;
                }
                else if (amount < (decimal)ProviderItem.MinPaymentSumm)
                {
                    this.paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Закрывает доступ копирования и вставки в текстбок
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoCopyPaste(object sender, DataObjectEventArgs e)
        {
            // Cancels the whole copy or paste operation, whatever started it.
            e.CancelCommand();
        }

        /// <summary>
        /// Закрывает доступ копирования и вставки с иконкой Drag Drop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            // Only copies started by dragging are cancelled here.
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Инициализация полей. Исходя из введённых данных заполняются нужные поля класса.
        /// </summary>
        protected override void InitField()
        {
            // Removes spaces, parentheses and dashes so that only digits remain for a filled mask.
            // For example, "(912) 345-67-89" becomes "9123456789".
            AccountNumber = phoneNumberTB.Text.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", "");
            // Uses Parse rather than TryParse, so it expects text that Validate has accepted.
            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        /// <summary>
        /// Изменение текста в текстбоксе телефона (замена *-ки на тот текст, что был введён)
        /// </summary>
        /// <param name="sender">Кто</param>
        /// <param name="e">Что</param>
        private void phoneNumberTB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The event is marked handled first, so the TextBox never inserts text itself. The
            // digit is written into the mask by this method, and any input other than a single
            // digit is dropped.
            e.Handled = true;
            if (e.Text.Length != 1)
            {
                return;
            }
            if (!char.IsDigit(e.Text[0]))
            {
                return;
            }
            int newCaretPosition = this.phoneNumberTB.CaretIndex;
            // With exactly one character selected, it is overwritten only if it is a digit or '*',
            // so mask separators are never replaced.
            if (this.phoneNumberTB.SelectionLength == 1)
            {
                if (this.phoneNumberTB.Text[this.phoneNumberTB.SelectionStart] == '*' ||
                    Char.IsDigit(this.phoneNumberTB.Text[this.phoneNumberTB.SelectionStart]))
                {
                    newCaretPosition = this.phoneNumberTB.SelectionStart;
                    this.phoneNumberTB.Text = this.phoneNumberTB.Text.Substring(0, this.phoneNumberTB.SelectionStart) + e.Text + this.phoneNumberTB.Text.Substring(this.phoneNumberTB.SelectionStart + 1);
                }
            }
            else if (this.phoneNumberTB.SelectionLength == 0)
            {
                // With no selection the digit fills the first '*', wherever the caret is. For
                // example, "(91*) ***-**-**" plus '2' gives "(912) ***-**-**" with the caret at 4.
                int ind = this.phoneNumberTB.Text.IndexOf('*');
                if (ind != -1)
                {
                    newCaretPosition = ind;
                    this.phoneNumberTB.Text = this.phoneNumberTB.Text.ReplaceAt(ind, e.Text);
                }
            }
            // Set after the Text assignment so the caret lands just past the written digit. If
            // nothing was written, such as with a wider selection or no '*' left, it still moves
            // one step right.
            this.phoneNumberTB.CaretIndex = newCaretPosition + 1;

            // Recognition is retried after every digit, so the provider appears as soon as the
            // last '*' is filled.
            CheckPhone();
        }

        /// <summary>
        /// Описывает поведение каретки при нажатии клавиш на текстбоксе телефона
        /// </summary>
        /// <param name="sender">Кто</param>
        /// <param name="e">Условие нажатия</param>
        private void phoneNumberTB_KeyDown(object sender, KeyEventArgs e)
        {
            // Return and Tab both move focus to the client amount box instead of their default
            // behaviour.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                this.paymentFromClient.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Back)
            {
                // Backspace turns the nearest digit left of the caret back into '*', skipping
                // separators. For example, with the caret at 6 in "(912) 3**-**-**", the digit at
                // 3 becomes '*' and the caret moves to 3.
                int i = this.phoneNumberTB.CaretIndex;
                if (i != 0)
                {
                    if (Char.IsDigit(this.phoneNumberTB.Text[i - 1]))
                    {
                        this.phoneNumberTB.Text = this.phoneNumberTB.Text.ReplaceAt(i - 1, "*");
                        i--;
                    }
                    else
                    {
                        int ind = this.phoneNumberTB.Text.Substring(0, i).LastIndexOfAny("0123456789".ToCharArray());
                        if (ind != -1)
                        {
                            this.phoneNumberTB.Text = this.phoneNumberTB.Text.ReplaceAt(ind, "*");
                            i = ind;
                        }
                    }
                }
                // Handling the key stops the TextBox from deleting a character, so the mask length
                // never changes.
                e.Handled = true;
                this.phoneNumberTB.CaretIndex = i;

                CheckPhone();
            }
            else if (e.Key == Key.Delete)
            {
                int i = this.phoneNumberTB.CaretIndex;
                // Delete resets the whole number to the empty mask and keeps the caret where it
                // was.
                this.phoneNumberTB.Text = "(***) ***-**-**";
                e.Handled = true;
                this.phoneNumberTB.CaretIndex = i;

                CheckPhone();
            }
            else if (e.Key < Key.D0 || e.Key > Key.D9)
            {
                if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                {
                    if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Home && e.Key != Key.End)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// При вводе значения в текстбокс 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Changing the client amount calls the base CalculateCommission. Changing the other
            // box calls CalculateAmountFrom with the same three controls.
            CalculateCommission(this.paymentFromClient, this.paymentToAmount, this.commissionLabel);
        }

        /// <summary>
        /// Сеттер для Global Error (показывает где-то...)
        /// </summary>
        protected override string GlobalError
        {
            set
            {
                // Write-only: errors reported by the base class are shown in the globalError
                // label.
                this.globalError.Content = value;
            }
        }

        private void paymentFromClient_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves on to the second amount only once the first box has text.
            if (e.Key == Key.Return && !string.IsNullOrEmpty(this.paymentFromClient.Text))
            {
                this.paymentToAmount.Focus();
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Adds the recognized provider's VisualizationID to the top list obtained from the
            // factory, so ProviderItem must already be set by CheckPhone.
            ITOPProviderBase top = TOPProviderBaseFactory.GetInstance();
            top.Add(ProviderItem.VisualizationID);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(this.paymentFromClient, this.paymentToAmount, this.commissionLabel);
        }

        /// <summary>
        /// Метод, который собирает поля из всех полей, в которые что-то вводил пользователь.
        /// В данном случае это поле для ввода номера телефона.
        /// </summary>
        /// <returns>Именование номера телефона в окне подтверждения</returns>
        public override System.Collections.Generic.IDictionary<string, string> GetReadableValues()
        {
            // Only the phone number, in its masked display form, is listed for the confirmation
            // window.
            var fields = new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Номер телефона", phoneNumberTB.Text }                
            };

            return fields;
        }

        #endregion//Methods
    }
}

/*
 * Runs the payment page for a mobile top-up: a masked phone number field and two amount fields,
 * with the phone number checked against the selected provider as it is typed. Every keystroke,
 * paste or deletion in the phone box is routed through handlers that write digits into '*'
 * placeholders of the mask, then call CheckPhone. CheckPhone asks the server-side lookup
 * (CheckBdpn) first when enabled, then the local NumberRecognizer. On a provider mismatch it shows
 * a message and a button, and stores the suggested provider in RecognizeItem so the button can
 * switch ProviderItem. Validate and InitField are the base-class hooks that check and then read
 * the fields.
 */
namespace WinClient.UI.PaymentWindows
{
    using DataLayer;
    using Helpers;
    using WinClient.Helpers;
    using pelranix;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WebServices;
    using WinClient.Core;
    using ClientServer;

    public partial class Mobile : PaymentPage
    {
        /// <summary>
        /// Provider suggested by the last number check that disagreed with ProviderItem; written
        /// only when a mismatch message is shown and read by changeProviderButton_Click to switch
        /// providers.
        /// </summary>
        private ProviderItem RecognizeItem { get; set; }

        /// <summary>
        /// A null phoneNumber starts the field from the default template and puts focus there; a
        /// supplied number is shown as is and focus moves on to the amount. Edit pages refill from
        /// EditedPayment and Duplicate pages from the payment argument, after the copy/paste
        /// blocking is attached.
        /// </summary>
        public Mobile(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null, string phoneNumber = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();

            if (phoneNumber == null)
            {
                phoneNumberTB.Text = PaymentHelper.DefaultPhone;
                phoneNumberTB.Focus();
            }
            else
            {
                phoneNumberTB.Text = phoneNumber;
                paymentFromClient.Focus();
            }

            // NoCopyPaste cancels every copy and paste on the field, and NoDragCopy cancels drag
            // copies. Input therefore reaches the mask only through the typing handlers and the
            // paste image, which filter to digits.
            DataObject.AddCopyingHandler(phoneNumberTB, NoCopyPaste);
            DataObject.AddCopyingHandler(phoneNumberTB, NoDragCopy);
            DataObject.AddPastingHandler(phoneNumberTB, NoCopyPaste);

            DataObject.AddCopyingHandler(paymentFromClient, NoCopyPaste);
            DataObject.AddCopyingHandler(paymentFromClient, NoDragCopy);
            DataObject.AddPastingHandler(paymentFromClient, NoCopyPaste);

            DataObject.AddCopyingHandler(paymentToAmount, NoCopyPaste);
            DataObject.AddCopyingHandler(paymentToAmount, NoDragCopy);
            DataObject.AddPastingHandler(paymentToAmount, NoCopyPaste);

            if (PageType == PageType.Edit)
            {
                // Edit reads the payment held by the base class, while Duplicate below uses the
                // payment passed to this constructor.
                FillFields(EditedPayment);
            }

            if (PageType == PageType.Duplicate)
            {
                FillFields(payment);
            }

            InicNavigationPanel(navigationPanel);
            InicCommissionImage(commissionImage);
            InicCheckImage(chkImage, chkResultImage);
            InicAddToTopImage(addTopImage);
            InicPreviewImage(previewImage);
            InicPasteImage(pasteImage);
        }

        /// <summary>
        /// Returns true when the server lookup answered, and CheckPhone then skips local
        /// recognition. If the call throws, the error is logged and the result stays false, so the
        /// local recognizer runs instead. A matching provider leaves errorMessage untouched. Only a
        /// recognized, enabled service that differs from ProviderItem shows the mismatch text and
        /// the change button.
        /// </summary>
        private bool CheckBdpn(string number, string userServiceId)
        {
            string recognizedServiceId = string.Empty;
            bool result = false;
            try
            {
                // The wait cursor covers the blocking web call and is restored in finally whether
                // or not the call throws.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                var WrapperService = new WebServiceWrapper();
                result = WrapperService.GetBdpnInfo(number, userServiceId, out recognizedServiceId);

                // A reply whose service is not enabled locally is ignored, but result is still
                // returned as true.
                if (result && new NumberRecognizer().CheckServiceEnable(recognizedServiceId))
                {
                    if (recognizedServiceId != ProviderItem.Service_Id)
                    {
                        ProviderItem provider = UIDataLayerManagerFactory
                            .GetInstance()
                            .GetProviderByServiceId(recognizedServiceId);
                        if (provider != null)
                        {
                            string label = provider.Label;

                            errorMessage.Text = string.Format(
                                "Номер {0} не принадлежит {1}. Возможно, данный номер относится к {2}",
                                phoneNumberTB.Text, ProviderItem.Label, label);
                            changeProviderButton.Visibility = Visibility.Visible;
                            RecognizeItem = provider;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToProgrammerLog("WebServiceWrapper.GetBdpnInfo - error");
                Logs.AddToExceptionLog("WebServiceWrapper.GetBdpnInfo", ex);
            }
            finally
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            return result;
        }

        /// <summary>
        /// Looks the number up through BDPN.Instanse instead of the web service. It returns true
        /// only when the found service maps to a known provider. A match clears any message and
        /// hides the change button, and a different provider shows the mismatch text and records it
        /// in RecognizeItem.
        /// </summary>
        private bool CheckKzBdpn(string number, string userServiceId)
        {
            string recognizedServiceId;
            var bdpn = BDPN.Instanse;

            if (bdpn.TryToGetId(number, out recognizedServiceId))
            {
                ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(recognizedServiceId);
                if (provider != null)
                {
                    // угадали провайдера, вообще ничего не делаем
                    if (provider.Service_Id == userServiceId)
                    {
                        errorMessage.Text = string.Empty;
                        changeProviderButton.Visibility = Visibility.Collapsed;
                    }
                    //угадали, но его зовут не так
                    else
                    {
                        string label = provider.Label;

                        errorMessage.Text = string.Format(
                             "Номер {0} не принадлежит {1}. Возможно, данный номер относится к {2}",
                             phoneNumberTB.Text, ProviderItem.Label, label);
                        changeProviderButton.Visibility = Visibility.Visible;
                        RecognizeItem = provider;
                    }

                    return true;
                }
              
            }
            return false;
        }

        /// <summary>
        /// Called after every edit of the phone box, so it must cope with partly filled numbers.
        /// </summary>
        private void CheckPhone()
        {
            // A remaining '*' means the number is incomplete, so earlier messages are cleared and
            // no lookup is made until every placeholder holds a digit.
            if (phoneNumberTB.Text.IndexOf('*') != -1)
            {
                errorMessage.Text = string.Empty;
                changeProviderButton.Visibility = Visibility.Collapsed;
                return;
            }

            // Only spaces are removed for the local recognizer, which keeps brackets and dashes.
            // For example, "(952) 123-45-67" becomes "(952)123-45-67" here and "9521234567" for
            // the server lookup below.
            string number = phoneNumberTB.Text.Replace(" ", "");

            // Определяем по ДПН

            if (clientSettings.UseBdpn && CheckBdpn(
                number.Replace("(", "").Replace(")", "").Replace("-", ""), ProviderItem.Service_Id))
            {
                return;
            }

            string recognizedServiceId;
            if (!new NumberRecognizer().RecognizeNumber(
                number, out recognizedServiceId))
            {
                errorMessage.Text = string.Format("Номер {0} не распознан", number);
            }

            // The mismatch message here overwrites the "not recognized" text set just above when a
            // provider is found for the returned id.
            if (recognizedServiceId != ProviderItem.Service_Id)
            {
                ProviderItem provider = UIDataLayerManagerFactory.GetInstance().GetProviderByServiceId(recognizedServiceId);
                if (provider != null)
                {
                    string label = provider.Label;
                    errorMessage.Text = string.Format(
                        "Номер {0} не принадлежит {1}. Возможно, данный номер относится к {2}",
                        phoneNumberTB.Text, ProviderItem.Label, label);
                    changeProviderButton.Visibility = Visibility.Visible;
                    RecognizeItem = provider;
                }
                else
                {
                    errorMessage.Text = string.Format("Номер {0} не распознан", number);
                }
            }
        }

        /// <summary>
        /// Every check runs even after one fails, so all fields show their errors at once. Only the
        /// two amount error labels are cleared first; errorMessage keeps whatever CheckPhone last
        /// wrote unless the phone still has placeholders.
        /// </summary>
        protected override bool Validate()
        {
            bool result = true;

            if (phoneNumberTB.Text.Contains("*"))
            {
                errorMessage.Text = "Введите номер телефона";
                result = false;
            }

            // Validate Client Currency Amount
            paymentFromClientError.Content = string.Empty;
            paymentToAmountError.Content = string.Empty;
            if (string.IsNullOrEmpty(paymentFromClient.Text))
            {
                result = false;
                paymentFromClientError.Content = "Введите значение";
            }
            else
            {
                decimal amount;
                bool parseResult = DecimalParser.TryParse(paymentFromClient.Text, out amount);
                if (!parseResult)
                {
                    paymentFromClientError.Content = "Должно быть числом";
                    result = false;
                }
                else if (amount < 0)
                {
                    paymentFromClientError.Content = "Должно быть положительным";
                    result = false;
                    parseResult = false;
                }
                else
                {
                    // Both amount fields are bounded by the same provider limits. With
                    // MaxPaymentSumm 15000, an entry of 20000 shows "Максимум - 15000".
                    if (amount > ProviderItem.MaxPaymentSumm)
                    {
                        paymentFromClientError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                        result = false;
                    }
                    else if (amount < ProviderItem.MinPaymentSumm)
                    {
                        paymentFromClientError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                        result = false;
                    }
                }
            }

            // Validate Provider Currency Amount

            if (string.IsNullOrEmpty(paymentToAmount.Text))
            {
                result = false;
                paymentToAmountError.Content = "Введите значение";
            }
            else
            {
                decimal amount;
                bool parseResult = DecimalParser.TryParse(paymentToAmount.Text, out amount);
                if (!parseResult)
                {
                    paymentToAmountError.Content = "Должно быть числом";
                    result = false;
                }
                else if (amount < 0)
                {
                    paymentToAmountError.Content = "Должно быть положительным";
                    result = false;
                    parseResult = false;
                }
                else
                {
                    if (amount > ProviderItem.MaxPaymentSumm)
                    {
                        paymentToAmountError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                        result = false;
                    }
                    else if (amount < ProviderItem.MinPaymentSumm)
                    {
                        paymentToAmountError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Shared by the copying and pasting events because both argument types derive from
        /// DataObjectEventArgs.
        /// </summary>
        private void NoCopyPaste(object sender, DataObjectEventArgs e)
        {
            e.CancelCommand();
        }

        private void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if (e.IsDragDrop)
                e.CancelCommand();
        }

        /// <summary>
        /// Each digit in the clipboard text fills the leftmost remaining '*', and other characters
        /// are skipped. Copying stops once the mask has no placeholders left. Any exception from
        /// the clipboard or the edit is swallowed, and focus returns to the phone box either way.
        /// </summary>
        private void pasteImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string str = Clipboard.GetText();

                int pos = phoneNumberTB.CaretIndex;

                foreach (char c in str)
                {
                    if (char.IsDigit(c))
                    {
                        int index = phoneNumberTB.Text.IndexOf('*');

                        if (index == -1)
                            return;

                        phoneNumberTB.Text =
                            phoneNumberTB.Text.ReplaceAt(index, c.ToString());
                        // The caret is set one past the caret position taken before pasting, not
                        // past the last filled slot.
                        phoneNumberTB.CaretIndex = pos + 1;

                        CheckPhone();
                    }
                }
            }
            catch
            { }

            phoneNumberTB.Focus();
        }

        /// <summary>
        /// Strips spaces, brackets and dashes from the masked phone, so "(952) 123-45-67" is stored
        /// as "9521234567". Both amounts are read with Parse rather than TryParse.
        /// </summary>
        protected override void InitField()
        {
            AccountNumber = phoneNumberTB.Text.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("-", "");

            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        private void FillFields(PaymentDto payment)
        {
            // The stored account number is merged into the default phone template by FillTemplate,
            // so an edited or duplicated payment shows in the same masked layout.
            phoneNumberTB.Text =
                Helpers.Extensions.FillTemplate(payment.AccountNumber, PaymentHelper.DefaultPhone);

            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        private void phoneNumberTB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking every input handled stops the TextBox from inserting text itself; the mask
            // is changed only by the code below, and anything that is not a single digit is
            // dropped.
            e.Handled = true;

            if (e.Text.Length != 1)
            {
                return;
            }

            if (!char.IsDigit(e.Text[0]))
            {
                return;
            }

            int pos = phoneNumberTB.CaretIndex;

            // With exactly one character selected, a digit overwrites it in place when it is a
            // placeholder or a digit; a selected bracket, space or dash is left unchanged.
            if (phoneNumberTB.SelectionLength == 1)
            {
                if (phoneNumberTB.Text[phoneNumberTB.SelectionStart] == '*'
                    || char.IsDigit(phoneNumberTB.Text[phoneNumberTB.SelectionStart]))
                {
                    pos = phoneNumberTB.SelectionStart;
                    phoneNumberTB.Text = phoneNumberTB.Text.Substring(0, phoneNumberTB.SelectionStart)
                        + e.Text + phoneNumberTB.Text.Substring(phoneNumberTB.SelectionStart + 1);
                }
            }
            else if (phoneNumberTB.SelectionLength == 0)
            {
                // With no selection the digit goes into the first '*', wherever the caret is. For
                // example, typing 5 into "(9**) ***-**-**" fills index 2 and puts the caret at 3.
                int index = phoneNumberTB.Text.IndexOf('*');

                if (index != -1)
                {
                    pos = index;
                    phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(index, e.Text);
                }
            }

            phoneNumberTB.CaretIndex = pos + 1;
            CheckPhone();
        }

        /// <summary>
        /// Digits themselves are inserted by PreviewTextInput; this handler covers navigation,
        /// Backspace, Delete and blocking all other keys.
        /// </summary>
        private void phoneNumberTB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                paymentFromClient.Focus();
                e.Handled = true;
                return;
            }

            // Backspace turns the nearest digit before the caret back into '*'. In "(952)
            // 1**-**-**" with the caret at 7, the '1' at index 6 is cleared and the caret moves to
            // 6. With the caret at 6, the space at 5 is skipped, the '2' at index 3 is cleared and
            // the caret moves to 3.
            if (e.Key == Key.Back)
            {
                int pos = phoneNumberTB.CaretIndex;

                if (pos != 0)
                {
                    if (char.IsDigit(phoneNumberTB.Text[pos - 1]))
                    {
                        phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(pos - 1, "*");
                        pos--;
                    }
                    else
                    {
                        int index = phoneNumberTB.Text.Substring(0, pos)
                            .LastIndexOfAny("0123456789".ToCharArray());

                        if (index != -1)
                        {
                            phoneNumberTB.Text = phoneNumberTB.Text.ReplaceAt(index, "*");
                            pos = index;
                        }
                    }
                }

                e.Handled = true;

                phoneNumberTB.CaretIndex = pos;
                CheckPhone();
                return;
            }

            if (e.Key == Key.Delete)
            {
                int pos = phoneNumberTB.CaretIndex;

                // Delete clears the whole number back to an empty mask instead of removing one
                // character, then keeps the caret where it was.
                phoneNumberTB.Text = "(***) ***-**-**";

                e.Handled = true;
                phoneNumberTB.CaretIndex = pos;
                CheckPhone();
                return;
            }
            

            // Top-row and numpad digits pass through to the text-input handler, and Left, Right,
            // Home and End still move the caret. Every other key is swallowed.
            if (e.Key < Key.D0 || e.Key > Key.D9)
            {
                if (e.Key < Key.NumPad0 || e.Key > Key.NumPad9)
                {
                    if (e.Key != Key.Left && e.Key != Key.Right
                        && e.Key != Key.Home && e.Key != Key.End)
                    {
                        e.Handled = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Editing the client amount recalculates the provider amount and commission label through
        /// the base class, and editing the provider amount does the reverse below.
        /// </summary>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Write-only hook through which the base class shows page-wide errors in the globalError
        /// label.
        /// </summary>
        protected override string GlobalError
        {
            set { globalError.Content = value; }
        }

        /// <summary>
        /// Enter moves on to the provider amount only when the client amount is not empty.
        /// </summary>
        private void paymentFromClient_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !string.IsNullOrEmpty(paymentFromClient.Text))
            {
                paymentToAmount.Focus();
                return;
            }
        }

        /// <summary>
        /// A blocked suggested provider only shows a message and keeps the current one. Otherwise
        /// ProviderItem becomes the suggestion and the mismatch UI is cleared. Any exception here,
        /// including one from a null RecognizeItem, is swallowed.
        /// </summary>
        private void changeProviderButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (RecognizeItem.IsBlocked)
                {
                    MessageBox.Show("Провайдер отключен");
                    return;
                }

                ProviderItem = RecognizeItem;
                changeProviderButton.Visibility = Visibility.Collapsed;
                errorMessage.Text = string.Empty;
                return;
            }
            catch(Exception)
            { }
        }

        /// <summary>
        /// Adds the current provider's VisualizationID to the top-provider list.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            ITOPProviderBase tops = TOPProviderBaseFactory.GetInstance();
            tops.Add(ProviderItem.VisualizationID);
        }

        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Returns the phone exactly as displayed, brackets and dashes included, unlike the
        /// stripped AccountNumber set by InitField.
        /// </summary>
        public override IDictionary<string, string> GetReadableValues()
        {
            var c = new Dictionary<string, string> { 
                {"Номер телефона", phoneNumberTB.Text}
            };
            
            return c;
        }

        /// <summary>
        /// Enter with a provider amount hands focus to the navigation panel's left button,
        /// completing the Enter chain from phone box to amounts to navigation panel.
        /// </summary>
        private void paymentToAmount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !string.IsNullOrEmpty(paymentToAmount.Text))
            {
                navigationPanel.SetFocusInLeftButton();
                return;
            }
        }
    }
}

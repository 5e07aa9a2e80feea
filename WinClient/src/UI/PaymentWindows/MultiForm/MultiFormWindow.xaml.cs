/*
 * A payment page whose account fields come from a MultiFormModel. The constructor builds one grid
 * row per visible model field, optionally wires a barcode dialog, and prefills values from an
 * edited or duplicated payment. Edits in the two amount boxes drive the base page's commission and
 * amount calculations. Validate combines amount range checks with the model's own validity and an
 * extra passport-field check for two services, and InitField and GetReadableValues then hand the
 * model and box values back to the base page. For certain provider visualization IDs, a barcode
 * dialog or an online requisites check can fill the amount box.
 */
using pelranix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WinClient.Core;
using WinClient.Helpers;
using ClientServer;
using WinClient.UI.PaymentWindows;
using WinClient.DataLayer;

namespace WinClient.UI.PaymentWindows.MultiForm
{
    /// <summary>
    /// Логика взаимодействия для MultiFormWindow.xaml
    /// </summary>
    public partial class MultiFormWindow : PaymentPage
    {
        /// <summary>
        /// Set only in CreateControls, when the model has a field named "cusd" whose value is "1".
        /// paymentToAmount_TextChanged then also recalculates the USD label.
        /// </summary>
        private bool needUsdCurrency = false;
        /// <summary>
        /// Модель данных платежа
        /// </summary>
        public MultiFormModel Model
        { get; set; }

        /// <summary>
        /// Конструктор окна платежа по мультиформе
        /// </summary>
        /// <param name="providerItem"></param>
        /// <param name="model"></param>
        /// <param name="pageType"></param>
        /// <param name="payment"></param>
        public MultiFormWindow(ProviderItem providerItem, MultiFormModel model, PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem, pageType, payment)
        {
            InitializeComponent();
            InicNavigationPanel(navigationPanel);
            InicPreviewImage(previewImage);
            // Model has to be assigned before CreateControls and FillFields, because both of them
            // read Model.Fields. The named XAML controls used here exist only after
            // InitializeComponent has run.
            Model = model;
            CreateControls();
            if (model.BarCodeModel != null)
            {
                PrepareBarCode();
            }
            // Edit mode fills the fields from the base page's EditedPayment, and Duplicate mode
            // fills them from the payment argument. Other page types get no prefill here.
            if (PageType == PageType.Edit)
                FillFields(EditedPayment);
            if (PageType == PageType.Duplicate)
                FillFields(payment);
            // The check button is shown only for these three visualization IDs. checkBtn_Click has
            // response-parsing branches only for 7165 and 7164.
            if (((pelranix.MenuItem)providerItem).VisualizationID == 7164 || ((pelranix.MenuItem)providerItem).VisualizationID == 7165 || ((pelranix.MenuItem)providerItem).VisualizationID == 9004)
            {
                checkBtn.Visibility = Visibility.Visible;
            }
            // For invoice providers the from, commission and to rows collapse to zero height. Both
            // amounts are then fixed at the provider's minimum sum and made read-only. Setting
            // Text here raises the TextChanged handlers just like user input does.
            if (ClientServer.Invoice.IsInvoiceProvider(providerItem.Service_Id))
            {
                FromClientRow.Height = CommissionRow.Height = AmountToRow.Height = new GridLength(0);
                paymentFromClient.Text = paymentToAmount.Text = providerItem.MinPaymentSumm.ToString();
                paymentFromClient.IsReadOnly = paymentToAmount.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Обработка штрих-кода
        /// </summary>
        private void PrepareBarCode()
        {
            // The barcode icon replaces the check image. The barcode model is cleared so that the
            // page starts with no scanned data.
            imgBarcode.MouseDown += new MouseButtonEventHandler(imgBarcode_MouseDown);
            imgCheck.Visibility = Visibility.Hidden;
            imgBarcode.Visibility = Visibility.Visible;
            //****************Отчистить штрих код
            Model.BarCodeModel.Clear();
        }

        /// <summary>
        /// Отображение диалога показа штрих-кода
        /// </summary>
        void imgBarcode_MouseDown(object sender, MouseButtonEventArgs e)
        {
            BarCodeWindow dlg = new BarCodeWindow(Model.BarCodeModel);

            // Data is applied only when the dialog returns true. For visualization 7165 the
            // current typeaccount value picks the sum, with "0" used when the field is missing or
            // empty. EnumNotify is then called directly, as if the enum had changed. Every other
            // provider gets a not-supported message.
            if (dlg.ShowDialog() == true)
            {
                if (((pelranix.MenuItem)ProviderItem).VisualizationID == 7165)
                {
                    var paytype = "0";
                    // SingleOrDefault throws if more than one field is named "typeaccount", and
                    // returns null if none is.
                    var typeaccount = Model.Fields.SingleOrDefault(f => f.Name == "typeaccount");
                    if (typeaccount != null)
                        if (!string.IsNullOrEmpty(typeaccount.Value))
                            paytype = typeaccount.Value;

                    EnumNotify("typeaccount", paytype);
                }
                else
                    MessageBox.Show("Данный провайдер временно не поддерживается");


            }

        }

        /// <summary>
        /// Serves two callers: EnumField value changes (subscribed in CreateControls for fields
        /// with DoNotify set) and the barcode dialog. It acts only when a barcode model exists, the
        /// visualization is 7165 and the field is typeaccount. Value "0" applies "sum1" and "1"
        /// applies "sum2", with ApplyBarCode returning the amount through its out parameter. Any
        /// other value leaves the amount at 0, so the box shows 0.
        /// </summary>
        private void EnumNotify(string name, string value)
        {
            decimal amount = 0;
            if (Model.BarCodeModel != null && ((pelranix.MenuItem)ProviderItem).VisualizationID == 7165 && name == "typeaccount")
            {
                if (value == "0")
                    Model.ApplyBarCode("sum1", out amount);
                else if (value == "1")
                    Model.ApplyBarCode("sum2", out amount);
                // A dot in the decimal text becomes a comma, so 1234.50 is written as "1234,50".
                paymentToAmount.Text = amount.ToString().Replace(".", ",");
            }
        }

        /// <summary>
        /// Создание дэфолтных контролов
        /// </summary>
        private void CreateControls()
        {
            // i is the grid row of the current field. The label goes in column 0, and the control
            // and its error text go in column 1.
            int i = 0;
            IField field = Model.Fields.SingleOrDefault(f => f.Name == "cusd");
            if (field != null)
                if (field.Value == "1")
                {
                    needUsdCurrency = true;
                    usdCurrencyLabel.Visibility = Visibility.Visible;
                }

            // Hidden fields get no row. GetReadableValues applies the same filter, so both list
            // the fields in the same order.
            List<IField> fields = Model.Fields.Where(f => f is HiddenField == false).ToList();

            foreach (IField field1 in fields)
            {
                // A header containing a CRLF line break gets a 50 px row instead of 40 px.
                bool multiLine = field1.Header.Contains("\r\n");

                Label label = GetLabel(field1.Header);

                UIElement element = field1.ControlField;

                // Number fields with extended validation are given ValidateMultiformField as their
                // checker.
                if (field1 is ExtValidatedNumberField)
                    (field1 as ExtValidatedNumberField).ValidateMethod = ValidateMultiformField;

                // Only enum fields flagged DoNotify report their changes to EnumNotify.
                if (field1 is EnumField)
                    if ((field1 as EnumField).DoNotify)
                    {
                        (field1 as EnumField).onEnumValueChanged += EnumNotify;
                    }

                accountGrid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(multiLine ? 50 : 40, GridUnitType.Pixel)
                });

                accountGrid.Children.Add(label);
                accountGrid.Children.Add(element);

                Grid.SetRow(label, i);

                Grid.SetRow(element, i);
                Grid.SetColumn(element, 1);

                TextBlock error = field1.ErrorField;

                error.VerticalAlignment = VerticalAlignment.Center;
                error.FontSize = 12;
                error.Foreground = Brushes.Red;
                error.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

                // After the last field an extra 40 px row is added. The error text spans two rows,
                // so the final field's error still has a row below it.
                if (i == fields.Count - 1)
                {
                    accountGrid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = new GridLength(40, GridUnitType.Pixel)
                    });
                }

                // The error block is added after the control and spans rows i and i+1, which
                // places it over the top of the next field's row.
                accountGrid.Children.Add(error);

                Grid.SetRow(error, i);
                Grid.SetColumn(error, 1);
                Grid.SetRowSpan(error, 2);

                i++;
            }
        }

        /// <summary>
        /// Метод валидации поля мультиформы
        /// </summary>
        /// <param name="value">Значение поля</param>
        /// <param name="validationType">Тип валидации</param>
        /// <returns>True или false</returns>
        public bool ValidateMultiformField(string value, ValidationType validationType)
        {
            // Each known validation type goes to its checker. ValidationType.Date uses
            // DateChecker, and any unlisted type is accepted as valid.
            switch (validationType)
            {
                case ValidationType.BankAccount:
                    return BankPaymentDetailsChecker.CheckAccount(value);
                case ValidationType.Inn:
                    return BankPaymentDetailsChecker.CheckInn(value);
                case ValidationType.AccountFreeReq:
                    return BankPaymentDetailsChecker.CheckAccountFreeReq(value);
                case ValidationType.KPP:
                    return BankPaymentDetailsChecker.CheckKPP(value);
                case ValidationType.Date:
                    return DateChecker.DateIsValid(value);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Создание лэйбла
        /// </summary>
        private Label GetLabel(string header)
        {
            return new Label { Content = header };
        }

        /// <summary>
        /// Обработка события вода данных в текстовое поле "Сумма с клиента"
        /// </summary>
        private void paymentFromClient_TextChanged(object sender, TextChangedEventArgs e)
        {
            CalculateCommission(paymentFromClient, paymentToAmount, commissionLabel);
        }

        /// <summary>
        /// Вывести общую ошибку
        /// </summary>
        protected override string GlobalError
        {
            set
            {
                // GlobalError can only be written, and the text is shown in the globalError block.
                globalError.Text = value;
            }
        }

        /// <summary>
        /// Проверка данных для платежа
        /// </summary>
        /// <returns>True, если данные заполнены верно, false - если есть ошибки</returns>
        protected override bool Validate()
        {
            // Both amount errors are cleared first. An amount that fails to parse, or that is
            // negative, gets "Введите значение", and its flag is cleared so the range checks skip
            // it. For example, "-5" parses, but it only shows the enter-value message, never the
            // minimum message.
            bool valid = true;

            paymentFromClientError.Text = string.Empty;
            paymentToAmountError.Text = string.Empty;

            decimal paymentFromClientValue;
            decimal paymentToAmountValue;

            bool fromClient = DecimalParser.TryParse(paymentFromClient.Text, out paymentFromClientValue);
            bool toAmount = DecimalParser.TryParse(paymentToAmount.Text, out paymentToAmountValue);

            if (fromClient == false)
            {
                paymentFromClientError.Text = "Введите значение";
                valid = false;
            }
            else if (paymentFromClientValue < 0)
            {
                paymentFromClientError.Text = "Введите значение";
                valid = false;
                fromClient = false;
            }

            if (toAmount == false)
            {
                paymentToAmountError.Text = "Введите значение";
                valid = false;
            }
            else if (paymentToAmountValue < 0)
            {
                paymentToAmountError.Text = "Введите значение";
                valid = false;
                toAmount = false;
            }

            // The maximum is checked before the minimum, so each box shows at most one range
            // message.
            if (fromClient)
            {
                if (paymentFromClientValue > ProviderItem.MaxPaymentSumm)
                {
                    paymentFromClientError.Text = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    valid = false;
                }
                else if (paymentFromClientValue < ProviderItem.MinPaymentSumm)
                {
                    paymentFromClientError.Text = "Минимум - " + ProviderItem.MinPaymentSumm;
                    valid = false;
                }
            }

            if (toAmount)
            {
                if (paymentToAmountValue > ProviderItem.MaxPaymentSumm)
                {
                    paymentToAmountError.Text = "Максимум - " + ProviderItem.MaxPaymentSumm;
                    valid = false;
                }
                else if (paymentToAmountValue < ProviderItem.MinPaymentSumm)
                {
                    paymentToAmountError.Text = "Минимум - " + ProviderItem.MinPaymentSumm;
                    valid = false;
                }
            }

            // The model's own field validity is ANDed in. The service-specific check below runs
            // only when everything else has passed.
            valid &= Model.IsValid;
            IField field = null;
            if (valid)
            {
                // For services 4345 and 4361 the check applies only when both amounts are above
                // 15000. For example, 15000.01 in both boxes triggers it, while 15100 from the
                // client with 14900 to the account does not.
                if (ProviderItem.Service_Id == "4345" || ProviderItem.Service_Id == "4361")
                {
                    if ((paymentToAmountValue > 15000 && paymentFromClientValue > 15000))
                    {
                        // Each of tDoc, psNum, tWho and tDate must be non-empty if it exists. A
                        // field absent from the model is not required.
                        field = Model.Fields.SingleOrDefault(f => f.Name == "tDoc");
                        if (field != null)
                            if (String.IsNullOrEmpty(field.Value))
                                valid = false;
                        field = Model.Fields.SingleOrDefault(f => f.Name == "psNum");
                        if (field != null)
                            if (String.IsNullOrEmpty(field.Value))
                                valid = false;
                        field = Model.Fields.SingleOrDefault(f => f.Name == "tWho");
                        if (field != null)
                            if (String.IsNullOrEmpty(field.Value))
                                valid = false;
                        field = Model.Fields.SingleOrDefault(f => f.Name == "tDate");
                        if (field != null)
                            if (String.IsNullOrEmpty(field.Value))
                                valid = false;
                        // One warning is shown however many passport fields are empty.
                        if (valid == false)
                            System.Windows.MessageBox.Show("Внимание для платежа свыше 15000р. в пользу " + ProviderName + Environment.NewLine +
                                "теперь требуется указывать полные паспортные данные плательщика", "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Инициализировать поля платежа
        /// </summary>
        protected override void InitField()
        {
            // Called by the base page to copy the values out. DecimalParser.Parse uses the same
            // parser as Validate's TryParse, and AccountNumber falls back to an empty string when
            // there is no model.
            AccountNumber = Model == null ? string.Empty : Model.AccountNumber;

            AmountFrom = DecimalParser.Parse(paymentFromClient.Text);
            AmountTo = DecimalParser.Parse(paymentToAmount.Text);
        }

        /// <summary>
        /// Заполнение полей значениями
        /// </summary>
        /// <param name="payment">Значения полей</param>
        private void FillFields(PaymentDto payment)
        {
            // Each field receives the same stored AccountNumber string and takes its own value
            // from it through FillValue.
            foreach (IField field in Model.Fields)
            {
                field.FillValue(payment.AccountNumber);
            }

            // Setting these texts raises both TextChanged handlers, so the commission and amount
            // calculations rerun.
            paymentFromClient.Text = payment.AmountFrom.ToString();
            paymentToAmount.Text = payment.AmountTo.ToString();
        }

        /// <summary>
        /// Обработка события ввода данных в поле "Сумма зачисления"
        /// </summary>
        private void paymentToAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The client amount is derived from the credited amount. The USD label is refreshed
            // only when the "cusd" flag was set in CreateControls.
            CalculateAmountFrom(paymentFromClient, paymentToAmount, commissionLabel);
            if (needUsdCurrency)
                CalculateUsdCurrency(paymentToAmount, usdCurrencyLabel);
        }

        /// <summary>
        /// Получение значений полей
        /// </summary>
        /// <returns>Пары ключ (описание поля) - значение</returns>
        public override IDictionary<string, string> GetReadableValues()
        {
            // Keys are the field headers, so Dictionary.Add throws if two visible fields share a
            // header.
            List<IField> fields = Model.Fields.Where(f => f is HiddenField == false).ToList();
            Dictionary<string, string> readableValues = new Dictionary<string, string>();

            foreach (IField field in fields)
            {
                readableValues.Add(field.Header, field.ReadableValue);
            }

            return readableValues;
        }

        /// <summary>
        /// Кнопка проверки реквизатов
        /// </summary>
        private void checkBtn_Click(object sender, RoutedEventArgs e)
        {
            // Sends the service id and the model's account number for an online check. Any
            // exception, including one thrown by the parsing below, ends in the generic error box.
            bool isCheck = false;
            try
            {
                WinClient.WebServices.WebServiceWrapper service = new WinClient.WebServices.WebServiceWrapper();
                string mess = string.Empty;
                isCheck = service.OnlineCheckNumber(this.ProviderItem.Service_Id, Model.AccountNumber, out mess);
                if (!isCheck)
                {

                    MessageBox.Show("Проверить реквизиты не удалось!" + Environment.NewLine + "Если Вы уверены в правильности ввода, завершите платеж.", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if (((pelranix.MenuItem)ProviderItem).VisualizationID == 7165)
                {

                    // For 7165 the message must contain the "Счёт для оплаты (вкл.страх.):" text.
                    // The amount is taken from two characters after the first colon up to two
                    // characters before the end. For example, with the colon at index 10 and
                    // length 20, Substring(12, 6) yields characters 12 to 17.
                    if (!(String.IsNullOrEmpty(mess) || !mess.Contains("Счёт для оплаты (вкл.страх.):")))
                    {
                        int index = mess.IndexOf(":");
                        string str = mess.Substring(index + 2, mess.Length - index - 4);
                        decimal amount = DecimalParser.Parse(str);

                        // The amount is shown in currency format. Answering Yes writes it to
                        // paymentToAmount, which raises that box's TextChanged recalculation.
                        if (MessageBox.Show(String.Format("Проверка реквизитов прошла успешно.{0} Сумма к оплате {1}. {0} Ввести данную сумму платежа?", Environment.NewLine, amount.ToString("c"), Environment.NewLine), "Сообщение", MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                            paymentToAmount.Text = amount.ToString();
                    }
                    else
                    {
                        MessageBox.Show("Проверить реквизиты не удалось!" + Environment.NewLine + "Если Вы уверены в правильности ввода, завершите платеж.", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                   }
                 }
                if (((pelranix.MenuItem)ProviderItem).VisualizationID == 7164)
                {
                    // For 7164 a message containing "Текущий баланс" counts as success. When it
                    // also contains "недоплата", the amount starts 10 characters after that word
                    // and the last 5 characters are dropped. For example, with index 20 and length
                    // 50, Substring(30, 15) yields characters 30 to 44.
                    if (!(String.IsNullOrEmpty(mess) || !mess.Contains("Текущий баланс")))
                    {
                        if (mess.Contains("недоплата"))
                        {
                            int index = mess.IndexOf("недоплата");
                            string str = mess.Substring(index + 10, mess.Length - index - 15);
                            decimal amount = DecimalParser.Parse(str);

                            if (MessageBox.Show(String.Format("Проверка реквизитов прошла успешно.{0} Сумма к оплате {1}. {0} Ввести данную сумму платежа?", Environment.NewLine, amount.ToString("c"), Environment.NewLine), "Сообщение", MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                                paymentToAmount.Text = amount.ToString();

                        }
                        else
                        {
                            MessageBox.Show(String.Format("Проверка реквизитов прошла успешно!"), "Сообщение", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Проверить реквизиты не удалось!" + Environment.NewLine + "Если Вы уверены в правильности ввода, завершите платеж.", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, whether in the service call, Substring or DecimalParser.Parse, ends
                // with this single generic message.
                MessageBox.Show("Во время проверки произошла ошибка!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

        }
    }
}

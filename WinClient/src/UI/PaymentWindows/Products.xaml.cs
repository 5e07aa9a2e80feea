/*
 * A payment page for one product. The user enters a name, an integer count and a price, and
 * Validate checks each one and writes a message into its own error label. InitField then copies
 * the product name into AccountNumber, the price into both amounts, and the count into Count.
 * GetReadableValues returns the three raw texts under fixed captions.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using pelranix;
using WinClient.DataLayer;
using WinClient.UI.PaymentWindows;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Логика взаимодействия для Products.xaml
    /// </summary>
    public partial class Products : PaymentPage
    {
        /// <summary>
        /// The base page is always given PageType.Product, whatever value is passed in pageType.
        /// </summary>
        public Products(ProviderItem providerItem,PageType pageType = PageType.Pay, PaymentDto payment = null)
            : base(providerItem,PageType.Product, payment)
        {
            InitializeComponent();
            InicNavigationPanel(navigationPanel);
            InicAddToTopImage(addTopImage);
            InicPreviewImage(previewImage);
        }

        /// <summary>
        /// Проверка корректности данных
        /// </summary>
        /// <returns>true, если данные заполнены корректно</returns>
        protected override bool Validate()
        {
            // All error labels, including globalError, are cleared first. Each field is checked
            // independently, so several messages can appear at once.
            bool valid = true;

            productError.Content = string.Empty;
            countError.Content = string.Empty;
            costError.Content = string.Empty;
            globalError.Content = string.Empty;

            #region Наименование
            if (product.Text.Length==0)
            {
                valid = false;
                productError.Content = "Укажите наименование товара";
            }
            #endregion

            #region Количество
            if (count.Text.Length == 0)
            {
                valid = false;
                countError.Content = "Введите количество";
            }
            else 
            {
                int tmp = 0;
                // int.TryParse rejects fractional or non-numeric text such as "2.5". Zero and
                // negative counts are accepted.
                if (!int.TryParse(count.Text, out tmp))
                {
                    valid = false;
                    countError.Content = "Количество должно быть целым числом";
                }
            }

            #endregion

            #region Цена
            if (cost.Text.Length == 0)
            {
                valid = false;
                costError.Content = "Введите стоимость";
            }
            else
            {
                decimal amount = 0;
                // The price is parsed with decimal.TryParse in the current culture. The negative
                // check comes first, then the maximum, then the minimum. For example, with a
                // minimum of 10, a price of 5 shows "Минимум - 10".
                if (!decimal.TryParse(cost.Text, out amount))
                {
                    valid = false;
                    costError.Content = "Некорректное значение цены"; 
                }
                else
                {
                    if (amount < 0)
                    {
                        costError.Content = Core.PaymentHelper.MustBePositiveErrorMessage;
                        valid = false;
                    }
                    else if (amount > ProviderItem.MaxPaymentSumm)
                    {
                        costError.Content = "Максимум - " + ProviderItem.MaxPaymentSumm;
                        valid = false;
                    }
                    else if (amount < ProviderItem.MinPaymentSumm)
                    {
                        costError.Content = "Минимум - " + ProviderItem.MinPaymentSumm;
                        valid = false;
                    }
                }
            }
            #endregion

            return valid;
        }

        protected override string GlobalError
        {
            set
            {
                globalError.Content = value; 
            }
        }
        /// <summary>
        /// Инициализация полей платежа
        /// </summary>
        protected override void InitField()
        {
            // decimal.Parse and int.Parse throw on the same texts that Validate rejects. The price
            // becomes both AmountFrom and AmountTo.
            AccountNumber = product.Text;
            AmountFrom = AmountTo = decimal.Parse(cost.Text);
            Count = int.Parse(count.Text);
        }

        private void contractNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next control. Setting e.Handled first keeps the key from
            // being processed any further.
            if (e.Key == Key.Return)
            {
                FrameworkElement element = e.OriginalSource as FrameworkElement;
                e.Handled = true;
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Получить пары: описание параметра в платежке - значение
        /// </summary>
        /// <returns>Пары: описание параметра - значение</returns>
        public override IDictionary<string, string> GetReadableValues()
        {
            // The values are the raw texts as typed, not parsed numbers.
            Dictionary<string, string> readableValues = new Dictionary<string, string>
                                                    {
                                                        { "Наименование", product.Text },
                                                        { "Количество", count.Text },
                                                        { "Цена", cost.Text }
                                                    };

            return readableValues;
        }
    }
}

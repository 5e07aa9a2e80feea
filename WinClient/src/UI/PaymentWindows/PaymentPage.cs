using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ClientServer;
using pelranix;
using WinClient.Core;
using WinClient.Core.Workers;
using WinClient.DataLayer;
using WinClient.Helpers;
using WinClient.WebServices;
using ClientSettings = WinClient.Helpers.ClientSettings;

namespace WinClient.UI.PaymentWindows
{
    /// <summary>
    /// Основа всех страниц платежа. Страница проверяет и собирает поля (Validate, InitField),
    /// а база считает суммы и комиссию, проверяет остаток и дневной лимит и ведет дальше:
    /// "Оплатить" - на Authorization (провайдеры с онлайн-проверкой) или ConfirmPage,
    /// "В очередь" - на ConfirmPage с постановкой в очередь; Enter в поле суммы - по EnterMode.
    /// </summary>
    public abstract class PaymentPage : Page
    {
        protected ClientSettings clientSettings;

        private bool calculating;

        protected PaymentPage(ProviderItem providerItem, PageType pageType = PageType.Pay, PaymentDto payment = null)
        {
            ProviderItem = providerItem;
            PageType = pageType;
            Count = 1;
            clientSettings = new ClientSettings();
            // Исходный платеж нужен только при редактировании; дубликат заполняет поля сам.
            if (pageType == PageType.Edit)
                EditedPayment = payment;
            if (providerItem != null)
                Title = "Оплата услуг - " + providerItem.Label;
        }

        public ProviderItem ProviderItem { get; set; }

        public PageType PageType { get; private set; }

        /// <summary>
        /// Редактируемый платеж из очереди; null для нового платежа.
        /// </summary>
        public PaymentDto EditedPayment { get; private set; }

        public virtual string AccountNumber { get; set; }

        /// <summary>Сумма, принятая от клиента</summary>
        public decimal AmountFrom { get; set; }

        /// <summary>Сумма к зачислению</summary>
        public decimal AmountTo { get; set; }

        public decimal Commission { get; set; }

        /// <summary>Количество товара (страница товаров)</summary>
        public int Count { get; set; }

        public string ProviderName
        {
            get { return ProviderItem == null ? string.Empty : ProviderItem.Label; }
        }

        /// <summary>
        /// Окно, в котором показана страница; закрывается после проведения платежа.
        /// </summary>
        public Window HostWindow { get; set; }

        /// <summary>
        /// Дополнительный запрос, который страница выполняет перед переходом к оплате
        /// (регистрация кошелька на LorraRel).
        /// </summary>
        public Action LorraRelRequest { get; set; }

        protected abstract bool Validate();

        protected abstract void InitField();

        protected abstract string GlobalError { set; }

        public abstract IDictionary<string, string> GetReadableValues();

        #region Переход к оплате

        /// <summary>
        /// Проверяет поля, собирает платеж и открывает следующую страницу.
        /// inQueue - платеж ставится в очередь (ConfirmPage), иначе проводится сразу.
        /// </summary>
        protected virtual void Next(bool inQueue)
        {
            if (ProviderItem == null)
                return;

            GlobalError = string.Empty;
            if (!Validate())
                return;

            InitField();
            Commission = AmountFrom - AmountTo;

            if (!inQueue && !CheckBalance())
                return;

            if (LorraRelRequest != null)
                LorraRelRequest();

            Page next;
            if (inQueue || EditedPayment != null || PageType == PageType.Product || !ProviderItem.NeedAuthorization)
                next = new ConfirmPage(this, inQueue);
            else
                next = new Authorization(this, ProviderItem.NeedPaymentSplit);

            NavigationService.Navigate(next);
        }

        /// <summary>
        /// Остаток агента (режим PaymentSendMode) и дневной лимит точки (SecretSettings.NoWorkLimit).
        /// </summary>
        private bool CheckBalance()
        {
            if (SecretSettings.NoWorkLimit && GlobalApp.DayLimit != 0)
            {
                decimal today = 0;
                try
                {
                    today = PaymentBaseFactory.GetInstance().Payments
                        .Where(p => p.ReceiptDateTime > DateTime.Today && p.Status != PaymentStatus.Canceled
                                    && (p.State == null || p.State.Code != 1010))
                        .Sum(p => p.AmountFrom);
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("PaymentPage.CheckBalance", ex);
                }

                if (today + AmountFrom > GlobalApp.DayLimit)
                {
                    GlobalError = "Превышен дневной лимит. Остаток лимита: " + (GlobalApp.DayLimit - today);
                    return false;
                }
            }

            decimal available = GlobalApp.Balance;
            if (TerminalData.Data.IsCreditPayTerminal)
                available += GlobalApp.Overdraft;

            if (available >= AmountTo)
                return true;

            switch ((PaymentSendMode)clientSettings.PaymentSendMode)
            {
                case PaymentSendMode.DisableInsufficienBalance:
                    GlobalError = "Недостаточно средств на балансе: " + available;
                    return false;
                case PaymentSendMode.ReportInsufficientBalance:
                    return MessageBox.Show("Недостаточно средств на балансе (" + available + "). Продолжить?",
                        "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
                default:
                    return true;
            }
        }

        protected void InicNavigationPanel(NavigationPanel panel)
        {
            if (PageType == PageType.Edit)
                panel.SetCaptions("Сохранить и отправить", "Сохранить в очередь");

            panel.LeftButtonClick += (s, e) => Next(false);
            panel.CenterButtonClick += (s, e) => Next(true);
            panel.RightButtonClick += (s, e) =>
            {
                if (HostWindow != null)
                    HostWindow.Close();
            };
        }

        /// <summary>
        /// Enter в поле суммы к зачислению: провести платеж или поставить в очередь (настройка EnterMode).
        /// </summary>
        protected void paymentToAmount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            switch ((EnterMode)clientSettings.EnterMode)
            {
                case EnterMode.SendPayment:
                    e.Handled = true;
                    Next(false);
                    break;
                case EnterMode.AddToQueue:
                    e.Handled = true;
                    Next(true);
                    break;
            }
        }

        /// <summary>
        /// Enter переводит фокус на следующее поле.
        /// </summary>
        protected void field_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var element = e.OriginalSource as FrameworkElement;
                if (element != null)
                {
                    e.Handled = true;
                    element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        #endregion

        #region Суммы и комиссия

        /// <summary>
        /// Сумма от клиента введена: считает сумму к зачислению и комиссию.
        /// </summary>
        protected void CalculateCommission(TextBox paymentFromClient, TextBox paymentToAmount, Label commissionLabel)
        {
            if (calculating || ProviderItem == null)
                return;
            calculating = true;
            try
            {
                decimal from;
                if (!DecimalParser.TryParse(paymentFromClient.Text, out from) || from < 0)
                {
                    paymentToAmount.Text = string.Empty;
                    commissionLabel.Content = string.Empty;
                    return;
                }

                decimal to = CommissionFactory.GetInstance().Get_Amount_To(from, ProviderItem.Service_Id, DateTime.Now, 0);
                paymentToAmount.Text = to.ToString("0.##");
                ShowCommission(from, to, commissionLabel);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("PaymentPage.CalculateCommission", ex);
            }
            finally
            {
                calculating = false;
            }
        }

        /// <summary>
        /// Сумма к зачислению введена: считает сумму, которую нужно взять с клиента, и комиссию.
        /// </summary>
        protected void CalculateAmountFrom(TextBox paymentFromClient, TextBox paymentToAmount, Label commissionLabel)
        {
            if (calculating || ProviderItem == null)
                return;
            calculating = true;
            try
            {
                decimal to;
                if (!DecimalParser.TryParse(paymentToAmount.Text, out to) || to < 0)
                {
                    paymentFromClient.Text = string.Empty;
                    commissionLabel.Content = string.Empty;
                    return;
                }

                decimal from = CommissionFactory.GetInstance().Get_Amount_From(to, ProviderItem.Service_Id, DateTime.Now);
                paymentFromClient.Text = from.ToString("0.##");
                ShowCommission(from, to, commissionLabel);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("PaymentPage.CalculateAmountFrom", ex);
            }
            finally
            {
                calculating = false;
            }
        }

        private void ShowCommission(decimal from, decimal to, Label commissionLabel)
        {
            Commission = from - to;
            commissionLabel.Content = Commission.ToString("0.00");
        }

        /// <summary>
        /// Сумма к зачислению в долларах по курсу GlobalApp.UsdCourse.
        /// </summary>
        protected void CalculateUsdCurrency(TextBox paymentToAmount, Label usdCurrencyLabel)
        {
            decimal to;
            if (GlobalApp.UsdCourse > 0 && DecimalParser.TryParse(paymentToAmount.Text, out to) && to >= 0)
                usdCurrencyLabel.Content = (to / GlobalApp.UsdCourse).ToString("0.00") + " $";
            else
                usdCurrencyLabel.Content = string.Empty;
        }

        #endregion

        #region Кнопки-картинки

        protected void InicAddToTopImage(Image image)
        {
            SetGlyph(image, "★", Brushes.Goldenrod, "Добавить в популярные платежи");
        }

        protected void InicCommissionImage(Image image)
        {
            SetGlyph(image, "%", Brushes.SteelBlue, "Комиссия");
        }

        protected void InicPreviewImage(Image image)
        {
            SetGlyph(image, "П", Brushes.SteelBlue, "Печать заявки на платеж");
        }

        protected void InicPasteImage(Image image)
        {
            SetGlyph(image, "В", Brushes.SteelBlue, "Вставить номер из буфера обмена");
        }

        private Image checkResultImage;

        protected void InicCheckImage(Image checkImage, Image resultImage)
        {
            SetGlyph(checkImage, "?", Brushes.SteelBlue, "Проверить номер");
            checkResultImage = resultImage;
            resultImage.Source = null;
        }

        protected void addTopImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ProviderItem == null)
                return;
            TOPProviderBaseFactory.GetInstance().Add(ProviderItem.VisualizationID);
            GlobalError = "Добавлено в популярные платежи";
        }

        protected void commissionImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ProviderItem == null)
                return;
            var window = new CommissionInfoWindow(GetCommissionLines());
            window.Owner = HostWindow;
            window.ShowDialog();
        }

        /// <summary>
        /// Строки окна комиссии: пределы суммы и комиссия для нескольких сумм зачисления.
        /// </summary>
        private IEnumerable<string> GetCommissionLines()
        {
            decimal min = (decimal)ProviderItem.MinPaymentSumm;
            decimal max = (decimal)ProviderItem.MaxPaymentSumm;
            var lines = new List<string>
            {
                ProviderItem.Label,
                "Минимальная сумма: " + min,
                "Максимальная сумма: " + max
            };

            var commission = CommissionFactory.GetInstance();
            foreach (decimal amount in new[] { min, 100m, 500m, 1000m, 5000m, max }.Where(a => a > 0 && a >= min && a <= max).Distinct())
            {
                decimal from = commission.Get_Amount_From(amount, ProviderItem.Service_Id, DateTime.Now);
                lines.Add(string.Format("К зачислению {0:0.00}: с клиента {1:0.00}, комиссия {2:0.00}", amount, from, from - amount));
            }
            return lines;
        }

        /// <summary>
        /// Проверка номера на сервере; результат - знак рядом с номером.
        /// </summary>
        protected void checkImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ProviderItem == null || !Validate())
                return;
            InitField();

            bool result = false;
            Cursor = Cursors.Wait;
            try
            {
                result = new WebServiceWrapper().CheckNumber(ProviderItem.Service_Id, AccountNumber);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("PaymentPage.checkImage_MouseDown", ex);
            }
            finally
            {
                Cursor = Cursors.Arrow;
            }

            if (checkResultImage != null)
                SetGlyph(checkResultImage, result ? "✓" : "✗", result ? Brushes.Green : Brushes.Red,
                    result ? "Номер прошел проверку" : "Номер не прошел проверку");
            GlobalError = result ? string.Empty : "Номер не прошел проверку";
        }

        /// <summary>
        /// Печатает заявку на платеж (PreviewWorker) с введенными данными.
        /// </summary>
        protected void previewImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ProviderItem == null || !Validate())
                return;
            InitField();

            var payment = new PaymentDto(0, ProviderItem.Service_Id, PersonData.Data.Login, AccountNumber,
                AmountFrom, AmountTo, 0, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Unknown);

            new Action(() =>
            {
                var worker = new PreviewWorker { Payment = payment };
                worker.Execute();
                if (!worker.ActionResult.IsSucceed)
                    Dispatcher.BeginInvoke(new Action(() => GlobalError = worker.ActionResult.Message));
            }).BeginInvoke(null, null);
        }

        private static void SetGlyph(Image image, string text, Brush brush, string toolTip)
        {
            var formatted = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 18, brush, 1.0);
            var drawing = new DrawingGroup();
            // Прозрачный фон, чтобы по картинке можно было щелкнуть в любом месте.
            drawing.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
                new RectangleGeometry(new Rect(0, 0, formatted.Width, formatted.Height))));
            drawing.Children.Add(new GeometryDrawing(brush, null, formatted.BuildGeometry(new Point(0, 0))));
            image.Source = new DrawingImage(drawing);
            image.ToolTip = toolTip;
            image.Cursor = Cursors.Hand;
        }

        #endregion
    }
}

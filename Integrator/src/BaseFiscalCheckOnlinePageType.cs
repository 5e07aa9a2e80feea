/*
 * Base class for the screen that waits for a bank's online fiscal payment result, then shows it,
 * prints a receipt and hands control to a subclass. A subclass calls PaymentAccept first. It
 * stores the fiscal sum and builds the non-fiscal receipt text and the dated voucher template.
 * Once the page has loaded, DownloadComplete starts a worker thread (SetResult) that asks for the
 * fiscal result, shows it on the page and prints through PrintCheck using those texts. SetResult
 * then clears the fiscal payment, waits two seconds and calls onFiscalRequestCompleted on the
 * page's dispatcher thread.
 */
using System;
using System.Windows.Controls;

using Pages;
using System.Threading;

using Common;
using pelranix;
using pelranix.Incomplete;
using ClientServer;


namespace Integrator
{
    /// <summary>
    /// Базовый класс для страниц с ожиданием результата Фискального Платежа из Банка
    /// </summary>
    /// <typeparam name="T">тип страницы</typeparam>
    public abstract class BaseFiscalCheckOnlinePageType<T> : BasePageType<T>, IAutoRefresh
        where T : Page, IFiscalCheckOnlinePage,  IPaymentAcceptPage, new()
    {
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="app">aрр</param>
        protected BaseFiscalCheckOnlinePageType(App app)
            : base(app)
        {
            // The page is created here from the type parameter's parameterless constructor, which
            // the new() constraint guarantees.
            Page = new T();
            // Any active incomplete payment is cleared as soon as this screen is built.
            IncompletePaymentWrapper.ClearActivePayment();
        }

        #region IAutoRefresh Members

        /// <summary>
        /// Инициализация страницы
        /// </summary>
        public override void Inicialize()
        {
            // When the subclass hides the account, the page only gets the flag (false here) and
            // the method returns early, so no sound plays and no provider, number or sums are set.
            if (!IsAccountShow)
            {
                IFiscalCheckOnlinePage FiscalCheckOnlinePage = Page as IFiscalCheckOnlinePage;
                if (FiscalCheckOnlinePage != null)
                {
                    FiscalCheckOnlinePage.IsAccountShow = IsAccountShow;
                }

                return;

            }

            // Any failure while filling the page is logged and swallowed, so the screen still
            // shows.
            try
            {
                // звуковое сопровождение страницы
                PlaySound("PaymentAccept.wav");

                // A direct cast is safe here because T is constrained to implement
                // IPaymentAcceptPage.
                IPaymentAcceptPage page = (IPaymentAcceptPage)Page;

                // The provider is set only when the last chosen item is a ProviderItem; other item
                // kinds leave the page's provider untouched.
                if (Application.LastItem is ProviderItem)
                {
                    page.SetProvider(Application.LastItem as ProviderItem);
                }

                page.SetNumber(Application.CurrentAccountNumber);
                // Both the regular sum and the EPM sum show the same CurrentPaymentSum value.
                page.CurrentSumm = Application.CurrentPaymentSum;
                page.CurrentSummEPM = Application.CurrentPaymentSum;
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog(ex);
            }
        }

        /// <summary>
        /// Когда страница загрузилась
        /// </summary>
        public override void DownloadComplete()
        {
            // The fiscal request runs on a separate thread, so the page stays responsive while it
            // waits for the bank.
            Thread setResult = new Thread(SetResult);
            setResult.Start();
        }

        /// <summary>
        /// Устанавливаить полученный результат на страницу
        /// </summary>
        void SetResult()
        {
            // This runs on the worker thread started by DownloadComplete. The order is fixed: get
            // the result, show it, print (PrintCheck reads the current fiscal data), and only then
            // clear that data.
            IFiscalCheckOnlinePage page = (IFiscalCheckOnlinePage)Page;

            //выводим данные
            bool result = Application.GetFiscalPaymentDataOnline(Application.CurrentFiscalPaymentSum, true);

            //тотальная проверка всех успешных статусов
            page.SetFiscalCheckRequestResult(result);

            //печатаем чек
            PrintCheck(result);

            //очищаем данные
            Application.ClearCurrentFiscalPayment();

            // The two-second pause keeps the result on screen before the subclass reacts to it.
            Thread.Sleep(TimeSpan.FromSeconds(2));

            // onFiscalRequestCompleted is marshalled to the page's dispatcher and blocks this
            // worker until it returns.
            Page.Dispatcher.Invoke(new ThreadStart(() => this.onFiscalRequestCompleted(result)), new object[] {});
        }

        /// <summary>
        /// Принятие платежа
        /// </summary>
        protected void PaymentAccept()
        {
            // The fiscal sum is taken from the current payment sum before Payment_Accept runs.
            // SetResult later reads this value.
            Application.CurrentFiscalPaymentSum = Application.CurrentPaymentSum;

            decimal commission = 0, commissionEPM = 0;
            string accountNumber = string.Empty, terminalId = string.Empty;

            // Payment_Accept supplies the commissions, account number and terminal id used in both
            // receipt texts below.
            Application.Payment_Accept(out commission, out commissionEPM, out accountNumber, out terminalId);

            // Any exception while building the texts is logged. In that case
            // CurrentNonFiscalCheckText and the template keep their earlier values.
            try
            {
                decimal liveCommission = commission;
                decimal liveCommissionEPM = commissionEPM;

                // For a white-listed account, the EPM commission shown on the receipt is replaced
                // by the regular commission. For example, with commission 50 and EPM commission
                // 70, both lines show 50.
                if (BlackAndWhiteLists.ExistsInWhiteList(accountNumber))
                {
                    liveCommissionEPM = liveCommission;
                }

                //Контакты Поставщика
                string Performer_TYN;

                // The supplier contact passed as the last text argument is the AdressLS setting
                // only when LegalSupport is on; otherwise it is empty.
                if (Application.clientsettings.LegalSupport)
                {
                    Performer_TYN = Application.clientsettings.AdressLS;
                }
                else
                {
                    Performer_TYN = string.Empty;
                }

                // One timestamp is taken and reused, so the receipt text and the voucher template
                // carry the same time.
                DateTime dt = DateTime.Now;

                Application.CurrentNonFiscalCheckText = ChecksAndText.GetCheckText(
                    TerminalData.Data.Last_transaction.ToString(),
                    TerminalData.Data.Last_receipt.ToString(),
                    dt,
                    liveCommission,
                    liveCommissionEPM,
                    accountNumber,
                    PersonData.Data.Terminal_id.ToString(),
                    terminalId,
                    Application.AgentDetailsDictionary["Performer"],
                    Application.AgentDetailsDictionary["Performer_TYN"],
                    Application.AgentDetailsDictionary["Owner_Phone"],
                    Application.AgentDetailsDictionary["Address"],
                    Application.AgentDetailsDictionary["AddCheckText"],
                    Application.clientsettings.ShortCheck,
                    Application.clientsettings.LongCheck,
                    Country.Kazakhstan,
                    Application.clientsettings.PrintEmptyLine,
                    Application.clientsettings.CurrentInterfaceTheme,
                    Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                    Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                    null,
                    "Default", "Default",
                    Application.clientsettings.LegalSupport,
                    Performer_TYN,
                    true);

                // The voucher template is built from the same arguments as the receipt text above.
                // PrintCheck later fills its {DATE} and {TIME} placeholders.
                DateTimeCheck_Template = ChecksAndText.GetCheckText_TemplateDate(
                    TerminalData.Data.Last_transaction.ToString(),
                    TerminalData.Data.Last_receipt.ToString(),
                    dt,
                    liveCommission,
                    liveCommissionEPM,
                    accountNumber,
                    PersonData.Data.Terminal_id.ToString(),
                    terminalId,
                    Application.AgentDetailsDictionary["Performer"],
                    Application.AgentDetailsDictionary["Performer_TYN"],
                    Application.AgentDetailsDictionary["Owner_Phone"],
                    Application.AgentDetailsDictionary["Address"],
                    Application.AgentDetailsDictionary["AddCheckText"],
                    Application.clientsettings.ShortCheck,
                    Application.clientsettings.LongCheck,
                    Country.Kazakhstan,
                    Application.clientsettings.PrintEmptyLine,
                    Application.clientsettings.CurrentInterfaceTheme,
                    Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                    Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                    null,
                    "Default", "Default",
                    Application.clientsettings.LegalSupport,
                    Performer_TYN,
                    true);
                
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("BaseFiscalCheckOnlinePageType.PaymentAccept()",ex);
            }
        }

        /// <summary>
        /// Печатает фискальную страницу
        /// </summary>
        /// <param name="isSucces">результат запроса</param>
        void PrintCheck(bool isSucces)
        {
            // fiscalResult holds the fiscal requisites passed to the fake-fiscal printer. It comes
            // from the bank result on success and from the virtual EKLZ on failure.
            FiscalContext fiscalResult = null;
            try
            {

                // On success a fake fiscal receipt is printed when the application allows it;
                // otherwise a plain receipt is printed, but only if a main-form printer exists.
                if (isSucces)
                {
                    fiscalResult = Application.FiscalPaymentRequisites;
                    //Печать фискальной
                    if (Application.CanPrintFakeFiscalChecks)
                    {
                        //Если определеине установлено
                        if (!string.IsNullOrEmpty(DateTimeCheck_Template))
                        {
                            // {DATE} and {TIME} are replaced with the long date and long time of
                            // the fiscal document date. The field itself is overwritten, so the
                            // placeholders are gone after the first print.
                            DateTimeCheck_Template = DateTimeCheck_Template.Replace("{DATE}", Application.FiscalPaymentRequisites.DOC_DATE.ToLongDateString()).Replace("{TIME}", Application.FiscalPaymentRequisites.DOC_DATE.ToLongTimeString());

                            Application.AsyncFakeFiscalPrint(DateTimeCheck_Template, fiscalResult);
                        }
                        else
                        {
                            // When no voucher template exists, the plain receipt text is printed
                            // in fiscal form instead.
                            Application.AsyncFakeFiscalPrint(Application.CurrentNonFiscalCheckText, fiscalResult);
                        }
                    }
                    else
                    {
                        Logs.AddToProgrammerLog("Внимание! Приложение указало, что не может печать Фиск.чек! Печатаем обычный");

                        if (Application.PrinterForMainForm != null)
                        {
                            Application.AsyncPrint(Application.CurrentNonFiscalCheckText);
                        }
                    }


                }
                else
                {
                    // On failure, nothing is printed unless a fiscal server is configured.
                    if (pelranix.FiscalizationSettingsManager.Instance.IsFiscalServerExists)
                    {
                        // In the GlobalSoftEkmz submode, with a virtual EKLZ configured and
                        // present, the payment is recorded on the virtual EKLZ. Its context is
                        // then used for a fake fiscal receipt.
                        if (pelranix.FiscalizationSettingsManager.Instance.Fiscalization.FiscalServer.SubMode == FiscalTerminalSubmode.GlobalSoftEkmz && pelranix.FiscalizationSettingsManager.Instance.IsVeklzExists && pelranix.VirtualEklz.IsExistVeklz)
                        {
                            if (pelranix.VirtualEklz.IsExistVeklz)
                            {
                                //Проводим платеж
                                pelranix.VirtualEklz.Payment(Application.LastPaymentSumm, DateTime.Now);
                            }

                            // The early return after a fake fiscal print skips the plain receipt
                            // below. If the context is null or fake printing is not allowed, the
                            // code falls through to the plain print.
                            fiscalResult = pelranix.VirtualEklz.Context;
                            if (fiscalResult != null && Application.CanPrintFakeFiscalChecks)
                            {
                                Application.AsyncFakeFiscalPrint(Application.CurrentNonFiscalCheckText, fiscalResult);
                                return;
                            }
                        }

                        //Если чек не напечатали из ВЭКЛЗа, печатаем обычный...
                        if (Application.PrinterForMainForm != null)
                        {
                            Application.AsyncPrint(Application.CurrentNonFiscalCheckText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("BaseFiscalCheckOnlinePageType.onFiscalRequestCompleted(bool isSucces)", ex);
            }
        }


        /// <summary>
        /// Время отображения страницы
        /// </summary>
        public int TimeOnPage
        {
            // The screen stays for 70 seconds before auto-refresh.
            get { return 70; }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
        #endregion 

        #region Abstracts

        /// <summary>
        /// Called on the UI thread after the result has been shown, printed and cleared, and after
        /// the two-second pause.
        /// </summary>
        protected abstract void onFiscalRequestCompleted(bool isSucces);

        /// <summary>
        /// выводить ли account
        /// </summary>
        protected abstract bool IsAccountShow { get; }

        /// <summary>
        /// Auto-refresh entry point; each subclass decides where to navigate.
        /// </summary>
        public abstract void Handle();

        #endregion

        #region Ваучера
        /// <summary>
        /// Dated voucher template built by PaymentAccept and filled with the fiscal date by
        /// PrintCheck. It stays empty until PaymentAccept succeeds, and PrintCheck then falls back
        /// to the plain text.
        /// </summary>
        private string DateTimeCheck_Template = string.Empty;
        #endregion 
    }
}

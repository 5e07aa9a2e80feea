/*
 * Runs the kiosk's validate and payment-accepted screens. A generic base wraps a WPF Page and
 * wires its navigation, banner and content events, and it plays sounds. For page types that
 * implement IAutoRefresh, it also runs a timer that calls Handle on the page's dispatcher once
 * TimeOnPage seconds have passed and MayBeRefresh holds. The validate layer shows the provider and
 * the converted account number, and its ZK variant routes Next to sum entry only for a usable
 * provider. The payment-accept layer's DownloadComplete calls Application.Payment_Accept, puts
 * receipt text on the page and then chooses a print path: online cash receipt, large-payment
 * print, fiscal printer, virtual fiscal log or plain printer. Screens share state through App
 * (LastItem, CurrentAccountNumber, CurrentServiceId, CurrentPaymentSum), and handlers move to
 * another screen by assigning Application.CurrentPageType.
 */
using ClientServer;
using Common.Cashregisters;
using devices;
using pelranix;
using pelranix.Enums;
using pelranix.Incomplete;
using System;
using System.Media;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Controls;
using System.Linq;

namespace Integrator
{
    /// <summary>
    /// Базовый класс окна OK
    /// </summary>
    public abstract class BasePageType<T> : IBasePageType, IBaseState, IDisposable where T : Page
    {
        private App _app;

        /// <summary>
        /// Sound files are looked up in a Sounds folder under the process's current directory, read
        /// when the object is created. The result depends on the working directory at that moment,
        /// not on where the executable lives.
        /// </summary>
        readonly string SOUND_PATH = Environment.CurrentDirectory + "\\Sounds\\";
        /// <summary>
        /// Nothing in this base class calls Inicialize, so whoever creates a page type must call it
        /// separately after construction.
        /// </summary>
        public abstract void Inicialize();

        protected BasePageType(App app)
        {
            Application = app;

            // createTime is the reference point for the elapsed-time test in CheckTimer;
            // ReCreateTimer resets it.
            createTime = DateTime.Now;

            // CreateTimer runs after Application and createTime are set, because subclasses'
            // MayBeRefresh may read Application. Page is still unassigned here, since derived
            // constructors set it after this base constructor returns. The callback relies on Page
            // being set before the first due time.
            CreateTimer();
        }

        /// <summary>
        ///     Приложение
        /// </summary>
        protected App Application
        {
            get
            {
                return _app;
            }
            private set
            {
                _app = value;
            }
        }

        /// <summary>
        /// Страница
        /// </summary>
        public T Page { get; protected set; }

        /// <summary>
        ///     Удаляем((
        /// </summary>
        /// <returns></returns>
        public virtual object GetPage()
        {
            return Page;
        }


        public System.Windows.DependencyObject Dependency
        {
            get
            {
                // Page derives from DependencyObject, so this cast succeeds for any assigned page
                // and yields null while Page is unset.
                return (System.Windows.DependencyObject)Page;
            }
        }

        /// <summary>
        /// Holds the auto-refresh timer so that ReCreateTimer and Dispose can stop it; it stays
        /// null for page types without IAutoRefresh.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        ///     Таймер
        /// </summary>
        protected System.Threading.Timer RTimer
        {
            get
            {
                return _timer;
            }
            set
            {
                _timer = value;
            }
        }

        /// <summary>
        ///     Дата создания
        /// </summary>
        protected DateTime createTime
        {
            get;
            set;
        }


        /// <summary>
        /// Пересоздает таймер
        /// </summary>
        protected void ReCreateTimer()
        {
            // Resetting createTime makes the elapsed-time check in CheckTimer count from now
            // rather than from construction.
            createTime = DateTime.Now;
            // The timer that was already in RTimer is disposed before the new one replaces it.
            if (RTimer != null)
                RTimer.Dispose();
            CreateTimer();
        }

        /// <summary>
        ///     Создает таймер
        /// </summary>
        private void CreateTimer()
        {
            // Only page types that implement IAutoRefresh get a timer. For others RTimer stays
            // null, and both Dispose and ReCreateTimer check for that.
            var valid = this as IAutoRefresh;
            if (valid != null)
            {
                // Short pages get their first tick right at TimeOnPage and then retry every
                // second. Longer pages wait one extra second and retry every ten. For example,
                // TimeOnPage 5 gives a first tick at 5000 ms and then one every 1000 ms, while 60
                // gives 61000 ms and then every 10000 ms.
                if (valid.TimeOnPage < 10)
                    RTimer = new System.Threading.Timer(new TimerCallback(CheckTimer), this, valid.TimeOnPage * 1000, 1000);
                else
                    RTimer = new System.Threading.Timer(new TimerCallback(CheckTimer), this, valid.TimeOnPage * 1000 + 1000, 1000 * 10);
            }
        }

        /// <summary>
        /// Set while a CheckTimer call is in progress, so a tick that arrives during an earlier one
        /// returns at once instead of queuing Handle twice.
        /// </summary>
        private bool _executed;

        /// <summary>
        ///     Обновим страницу через настрйоное время, если можно обновлять
        /// </summary>
        /// <param name="state"></param>
        private void CheckTimer(object state)
        {
            if (_executed)
                return;

            _executed = true;

            try
            {
                var valid = this as IAutoRefresh;

                // Elapsed time since construction or the last ReCreateTimer; it is compared with
                // TimeOnPage seconds below.
                TimeSpan t = DateTime.Now.Subtract(createTime);

                // The test is strictly greater than. With TimeOnPage 5, a first tick at exactly
                // 5.0 s may not pass, but the next tick one second later does. If MayBeRefresh is
                // false, ticks keep failing until it turns true.
                if (t > TimeSpan.FromSeconds(valid.TimeOnPage) && valid.MayBeRefresh)
                {
                    // Timer callbacks run on a thread-pool thread, so Handle is queued onto the
                    // page's UI dispatcher. Exceptions thrown by Handle are swallowed there.
                    Page.Dispatcher.BeginInvoke((System.Threading.ThreadStart)delegate
                    {
                        try
                        {
                            valid.Handle();
                        }
                        catch (Exception)
                        {
                        }
                    });
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared in finally so the next tick can run even after an exception. The timer
                // itself keeps ticking; in this class only Dispose and ReCreateTimer stop it.
                _executed = false;
            }
        }


        /// <summary>
        /// Добавим обработчик на нажатие кнопки навигации на страницу
        /// </summary>
        protected virtual void NavigationPageHandle()
        {
            // Subscribes the navigation-button handler only when the page implements
            // INavigationPage. The virtual nPage_onNavigationButtonClick decides what each button
            // does.
            var nPage = Page as Pages.INavigationPage;
            if (nPage != null)
            {
                var cPage = Page as Pages.ICachePage;
                if(cPage != null)
                {
                    // For pages that implement ICachePage, the ItsCache2 flag on the page object
                    // makes repeated calls subscribe only once. After that, later calls for the
                    // same page object add no handler at all.
                    if(!cPage.ItsCache2)
                    {
                        nPage.onNavigationButtonClick += new Action<UI.NavigationButton>(nPage_onNavigationButtonClick);
                        cPage.ItsCache2 = true;
                    }
                }
                else
                    nPage.onNavigationButtonClick += new Action<UI.NavigationButton>(nPage_onNavigationButtonClick);
            }
        }

        protected virtual void AdvertisingPagePageHandle()
        {
            var nPage = Page as Pages.IAdvertisingPage;
            if (nPage != null)
            {
                // Removing and then adding the same instance-method delegate keeps exactly one
                // subscription, even if AfterCreate runs more than once for this page type.
                nPage.onClickAdvertisingBanner -= new Action<AdvertisingPlace, Theme>(page_onClickAdvertisingBanner);
                nPage.onClickAdvertisingBanner += new Action<AdvertisingPlace, Theme>(page_onClickAdvertisingBanner);
            }
        }

        protected void page_onClickAdvertisingBanner(AdvertisingPlace arg1, Theme arg2)
        {
            try
            {
                // A banner click acts only when its place has a provider binding. Clicks on
                // unbound places skip to the statistics call.
                if(AdvertisingBinding.IsExistsBinding(arg1))
                {
                    
                    var ProviderId = AdvertisingBinding.GetProviderBinding(arg1);

                    var item = Application.UIDataLayerManager.GetItemById(ProviderId);

                    if(item != null)
                    {
                        // LastItem is replaced before the blocked check, so a click on a blocked
                        // provider still leaves LastItem pointing at it.
                        Application.LastItem = item;


                        if (item is ProviderItem)
                        {
                            // Если провайдер заблокирован
                            if ((item as ProviderItem).IsBlocked ||
                                ProviderTroublesManager.Instance.IsDisableService((item as ProviderItem).Service_Id))
                                return;


                            // The theme picks which enter-number factory builds the next page
                            // type. The checks are separate ifs, so a theme none of them matches
                            // leaves CurrentPageType unchanged.
                            if (arg2 == Theme.OKNP)
                                Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(item, Application);

                            if (arg2 == Theme.RK)
                                Application.CurrentPageType = Regional_EnterNumberFactory.getPage(item, Application);

                            if (arg2 == Theme.WebMoney)
                                Application.CurrentPageType = States.SollaTro.Factories.SollaTroEnterNumberFactory.GetPage(item, Application);
                        }
                        else
                        {
                            // Non-provider items are handled only for the theme that routes to
                            // SollaTroEnterNumberFactory, which opens its menu instead of an
                            // enter-number page.
                            if (arg2 == Theme.WebMoney)
                                Application.CurrentPageType = States.SollaTro.Factories.SollaTroEnterNumberFactory.GetMenu(item, Application);
                        }   
                    }
                }

                // The statistic is counted for every click that does not return early, including
                // places with no binding or no matching item.
                Advertising.AdvertisingStatistic.BannerStatisticIncrease(arg2, arg1, DateTime.Now);
            }
            catch(Exception ex)
            {
                // Any failure, from the binding lookup to page creation, is logged and swallowed,
                // so a bad banner never throws into the page's event source.
                Logs.AddToProgrammerLog("page_onClickAdvertisingBanner");
                Logs.AddToExceptionLog(ex);
            }

        }

        /// <summary>
        /// Default does nothing; subclasses override it to map navigation buttons to page types.
        /// </summary>
        protected virtual void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {

        }

        /// <summary>
        /// Добавим обработчик ошибки при получении динамического контента
        /// </summary>
        protected virtual void DynamicContentError()
        {
            var dcPage = Page as Pages.IDynamicContentLoadedPage;
            if (dcPage != null)
            {
                // Subscribes the content-not-found handler below when the page loads dynamic
                // content.
                dcPage.onContentNoFound += new Action<String>(dcPage_onContentNoFound);
            }
        }

        /// <summary>
        /// No reaction to missing dynamic content is defined here; the subscription only gives
        /// subclasses a hook point.
        /// </summary>
        protected void dcPage_onContentNoFound(string obj)
        {

        }


        protected void PlaySound(string soundname)
        {
            // The lambda is started with delegate BeginInvoke, so PlaySound returns at once and
            // loading and playing happen on a thread-pool thread.
            new Action<string>((string arg) => {
                // Lowers the priority of the pool thread that runs the sound so it yields to other
                // work.
                Thread.CurrentThread.Priority = ThreadPriority.Lowest;

                SoundPlayer player = null;

                try
                {
                    player = new SoundPlayer();

                    // The name is appended to SOUND_PATH as is, so callers pass just a file name
                    // such as "Validate.wav".
                    player.SoundLocation = this.SOUND_PATH + soundname;

                    // Load reads the file synchronously on the worker thread. A missing or
                    // unreadable file throws, and the empty catch makes the sound silently not
                    // play.
                    player.Load();
                    player.Play();
                }
                catch
                {
                }
                finally
                {
                    if (player != null)
                        player.Dispose();
                }
            }).BeginInvoke(soundname, null, null);       
        }
           

        /// <summary>
        /// Навигация на страницу
        /// </summary>
        public virtual void Navigate()
        {
            try
            {
                // Navigation failures are logged rather than rethrown, so the caller continues
                // even if the frame refuses the page.
                Application.nWin.Navigate(Page);
            }
            catch (Exception ex)
            {
                Logs.AddToExceptionLog("SPECIAL!!! EBasePageType Navigate", ex);
            }
        }


        /// <summary>
        /// Вызывается перед переходом на следующую страницу
        /// </summary>
        public virtual void BeforeNavigateOnNextPage()
        {
        }

        public virtual void DownloadComplete()
        {
            
        }

        /// <summary>
        /// Добавим событий после создания страницы
        /// </summary>
        public virtual void AfterCreate()
        {
            // The three hookups run in this order inside one try. If an earlier one throws, the
            // later ones are skipped silently.
            try
            {
                // Проверим страницу индикатора загрузки динамического контента
                DynamicContentError();

                NavigationPageHandle();
                AdvertisingPagePageHandle();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        ///     Деструктори
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                // Stops the auto-refresh timer so CheckTimer no longer calls Handle for a
                // discarded page type. Any failure while disposing is ignored.
                if (RTimer != null)
                    RTimer.Dispose();
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Класс реализует окно Проверки
    /// </summary>
    public abstract class BaseValidatePageType<T> : BasePageType<T>, IAutoRefresh
        where T : Page, Pages.IValidateNumberPage, new()
    {
        /// <summary>
        /// Called by the auto-refresh timer on the UI thread once TimeOnPage has elapsed;
        /// subclasses decide which screen follows.
        /// </summary>
        public abstract void Handle();

        /// <summary>
        ///     Конструктор
        /// </summary>
        protected BaseValidatePageType(App app)
            : base(app)
        {
            // new() on T lets the base create the page. It happens after the base constructor has
            // already started the timer.
            Page = new T();
        }

        public override void Inicialize()
        {
            // The sound plays asynchronously, so the rest of Inicialize does not wait for it.
            PlaySound("Validate.wav");


            if (Application.LastItem is ProviderItem)
            {
                // The account number is rewritten by NumberConverter for the current provider's
                // service before it is shown or logged. The stored CurrentAccountNumber is changed
                // for later screens too.
                Application.CurrentAccountNumber = NumberConverter.Convert(Application.CurrentAccountNumber, (Application.LastItem as ProviderItem).Service_Id);

                Logs.AddMessageToLog(string.Format("Ожидаем прием платежа. Номер счета: {0}. Оператор: {1}.", Application.CurrentAccountNumber, Application.LastItem.Label));
            }


            var dPage = (Pages.IValidateNumberPage)Page;
            // The page always gets LastItem and the account number, even when LastItem is not a
            // ProviderItem and no conversion happened.
            dPage.SetProvider(Application.LastItem);
            dPage.SetNumber(Application.CurrentAccountNumber);
        }

        /// <summary>
        ///     Время ожидания на странице
        /// </summary>
        public int TimeOnPage
        {
            get
            {
                // Sixty seconds on page: by the timer rules above, Handle first fires about 61
                // seconds after creation.
                return 60;
            }
        }

        /// <summary>
        ///     Можно ли обновлять страницу
        /// </summary>
        public bool MayBeRefresh
        {
            get
            {
                // The validate screen may always auto-refresh, so the timeout alone decides when
                // Handle runs.
                return true;
            }
        }

        /// <summary>
        /// Проверяет отключен ли провайдер
        /// </summary>
        /// <param name="ServiceId"></param>
        /// <returns></returns>
        protected bool ProviderTroublesCheck(string ServiceId)
        {
            // Service troubles are consulted only when the current country is Russia; elsewhere
            // this always reports the provider as available.
            return Application.GetCurrentCountry == Country.Russia ? ProviderTroublesManager.Instance.IsDisableService(ServiceId) : false;
        }
    }

    public class ZK_Validate : BaseValidatePageType<Pages.ZahlKult.ZKValidate>
    {
        public ZK_Validate(App app)
            : base(app)
        {
        }

        public override void Inicialize()
        {
            base.Inicialize();

            // Pages that implement IPrinterTroublesPage are told about printer troubles so they
            // can show them before payment.
            var p = Page as Pages.IPrinterTroublesPage;
            if (p != null)
            {
                if (ProviderTroublesManager.Instance.HasPrinterTroubles)
                    p.SetPrinterTroubles();
            }
        }

        public override void Handle()
        {
            // On timeout the validate screen returns to the main menu page type.
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                // Menu always goes to the main page. Back reopens mobile number entry only when
                // the previous page type was ZK_MobileEnterNumber. Other buttons, and Back from
                // other screens, do nothing.
                if (obj is UI.VELRELINNavigationButton_Menu)
                    Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                else
                    if ((obj is UI.VELRELINNavigationButton_Back) && Application.PreviewPageType is ZK_MobileEnterNumber)
                        Application.CurrentPageType = new ZK_MobileEnterNumber(Application);
                    else
                    if ((obj is UI.VELRELINNavigationButton_Next))
                    {
                        bool inBlackList = false;
                        try
                        {
                            // A failure in the blacklist lookup is treated as not blacklisted.
                            inBlackList = BlackAndWhiteLists.ExistsInBlackList(Application.CurrentAccountNumber);
                        }
                        catch
                        {
                        }

                        // A fatal terminal status or a blacklisted account sends the user back to
                        // the main menu before any money can be inserted.
                        if (TerminalStatus.IsFatal() || inBlackList)
                        {
                            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                        }
                        else
                        {
                            //Проверяем не заглушен ли провайдер если да, то не
                            //даем возможность потратить деньги.
                            var item = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                            // Если провайдер заблокирован
                            if (item != null &&
                                !item.IsBlocked && 
                                !ProviderTroublesCheck(item.Service_Id))
                            {
                                // Sum entry opens only for a provider found by CurrentServiceId
                                // that is neither blocked nor disabled by ProviderTroublesCheck. A
                                // provider that is not found also gets the information page.
                                Application.CurrentPageType = new ZK_EnterSumm(Application);
                            }
                            else
                            {                            
                                Application.CurrentPageType = new ZK_InformationPage(Application, "Провайдер временно не доступен");
                            }
                        }
                    }
            }
        }
    }

    /// <summary>
    /// Класс реализует окно ОК
    /// </summary>
    public abstract class BasePaymentAcceptPageType<T> : BasePageType<T>, IAutoRefresh
        where T : Page, Pages.IPaymentAcceptPage, new()
    {
        /// <summary>
        /// Called by the auto-refresh timer once TimeOnPage has elapsed and MayBeRefresh is true.
        /// </summary>
        public abstract void Handle();

        /// <summary>
        ///     Конструктор
        /// </summary>
        protected BasePaymentAcceptPageType(App app)
            : base(app)
        {
            Page = new T();
            // Any payment still marked active in the incomplete-payment store is cleared as soon
            // as the accept screen is created.
            IncompletePaymentWrapper.ClearActivePayment();
        }

        public override void Inicialize()
        {
            try
            {
                PlaySound("PaymentAccept.wav");

                // A direct cast: Page is constrained to IPaymentAcceptPage, so this cannot fail
                // for a non-null page.
                var okPage = (Pages.IPaymentAcceptPage)Page;


                // Установим селект меню
                if (Application.LastItem is ProviderItem)
                {
                    okPage.SetProvider(Application.LastItem as ProviderItem);
                }

                // Установим номер устройства + сумму
                okPage.SetNumber(Application.CurrentAccountNumber);
                okPage.CurrentSumm = Application.CurrentPaymentSum;
                // The same payment sum is shown in both sum fields of the page.
                okPage.CurrentSummEPM = Application.CurrentPaymentSum;

                // Очищаем переменную в которую записывались реквизиты платежа после остановки (для функционала графиков)
                Application.ClearSurrender();
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the screen still appears with whatever was set
                // before the exception.
                Logs.AddToExceptionLog(ex);
            }
        }

        public override void DownloadComplete()
        {
            try
            {
                // Filled by Payment_Accept: amount_from is what the customer paid, amount_to is
                // what reaches the provider, chAcc is the account string, and ProviderName is the
                // provider's label.
                decimal amount_from = 0, amount_to = 0;
                string chAcc = string.Empty, ProviderName = string.Empty, text = string.Empty;

                bool IsNightIteraction = false;
                bool PrintCheck = false;

                Application.cashReceipt2 = false;
                // CommonPaymentSumm is captured before Payment_Accept runs. It is the sum used for
                // the fiscal rules and the fiscal print parameters.
                decimal CommonPaymentSumm = (decimal)Application.CurrentPaymentSum;
                try
                {
                    ProviderItem p = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    if(p != null)
                    {
                        // By C# precedence this is true when the country is Russia, the service id
                        // starts with "c" and the group's visualization is 412, or when the
                        // service id is "4997" in any country.
                        if (Application.GetCurrentCountry == Country.Russia && (p.Service_Id.StartsWith("c") && p.Group.VisualizationID == 412) || p.Service_Id == "4997")
                            IsNightIteraction = true;
                    }

                    if (Application.GetCurrentCountry == Country.Russia)
                    {
                        // cashReceipt2 is recomputed for each payment: reset to false above, then
                        // set from the work mode only in Russia. When true, the plain-printer
                        // fallback at the end is skipped.
                        Application.cashReceipt2 = CheckMultiPayment.ContainsByte(Application.clientsettings.IntegratorWorkMode);
                    }
                }
                catch
                {
                }

                // The return value is used only to decide whether the promotion-win lines are
                // appended to the printed receipt.
                var xResult = Application.Payment_Accept(out amount_from, out amount_to, out chAcc, out ProviderName);


                var okPage = (Pages.IPaymentAcceptPage)Page;

                // Установим суммы
                if(okPage != null)
                {
                    // amount_to is shown only when the settings ask for it.
                    if (Application.clientsettings.ShowAmountTo)
                        okPage.AmountToSumm = amount_to;

                    // On-screen receipt text, built with the unadjusted amounts and with
                    // PrintCheck still false. It is separate from the printed text built below.
                    text = ChecksAndText.GetCheckText(TerminalData.Data.Last_transaction.ToString(), TerminalData.Data.Last_receipt.ToString(), DateTime.Now, amount_from, amount_to, chAcc,
                        PersonData.Data.Terminal_id.ToString(), ProviderName, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                        Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"],
                        Application.AgentDetailsDictionary["AddCheckText"], Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, Country.Russia, Application.clientsettings.PrintEmptyLine,
                        Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                        Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                        null,
                        // Вывод на печать ЗН КС (#52908)
                        Application.AgentDetailsDictionary.ContainsKey("KSFactoryNumber") ? Application.AgentDetailsDictionary["KSFactoryNumber"] : string.Empty,
                        Application.AgentDetailsDictionary.ContainsKey("NDSAccount") ? Application.AgentDetailsDictionary["NDSAccount"] : string.Empty,
                        Application.clientsettings.LegalSupport, Application.clientsettings.AdressLS, PrintCheck);


                    // Заряжаем чек в диалоговое окно
                    okPage.CheckText = text;
                }

                // Печать чека
                if (Application.PrinterForMainForm != null && ProviderName != "Как пополнить расчетный счёт юридического лица" && ProviderName != "Передать сообщение в процессинг")
                {
                    // Печать чека
                    try
                    {
                        // The printed receipt is built from scratch, so nothing from the on-screen
                        // text carries over.
                        text = string.Empty;

                        // Учитываем белый список
                        decimal showsumm = amount_from;
                        decimal amount_to_fiscal = amount_to;

                        // For whitelisted accounts the fiscal amount equals the paid amount. For
                        // example, from 100 and to 95 prints 100 for both.
                        if (BlackAndWhiteLists.ExistsInWhiteList(chAcc))
                            amount_to_fiscal = showsumm;

                        // Дешевая фискализация
                        if (Application.GetCurrentCountry == Country.Russia && Application.IsOnline54FZ)
                        {
                            // In this mode the receipt text is built with PrintCheck false; the
                            // online receipt path carries the amounts instead.
                            PrintCheck = false;

                            text = ChecksAndText.GetCheckText_ForTerminalFA(TerminalData.Data.Last_transaction.ToString(), TerminalData.Data.Last_receipt.ToString(), DateTime.Now, showsumm, amount_to_fiscal, chAcc,
                                PersonData.Data.Terminal_id.ToString(),
                                ProviderName, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                                Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"],
                                Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, Country.Russia, Application.clientsettings.PrintEmptyLine,
                                Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                                Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty, null,
                                // Вывод на печать ЗН КС (#52908)
                                Application.AgentDetailsDictionary.ContainsKey("KSFactoryNumber") ? Application.AgentDetailsDictionary["KSFactoryNumber"] : string.Empty,
                                Application.AgentDetailsDictionary.ContainsKey("NDSAccount") ? Application.AgentDetailsDictionary["NDSAccount"] : string.Empty,
                                Application.clientsettings.LegalSupport, Application.clientsettings.AdressLS, PrintCheck);

                            // Uses the raw amount_from and amount_to, not the whitelist-adjusted
                            // ones. The return skips every later print path and the promotion
                            // lines.
                            PrintReceiptOnline54FZ(amount_from, amount_to, ProviderName, text);

                            return;
                        }

                        bool FiscalizationTrue = true;
                        if (Application.GetCurrentCountry == Country.Russia)
                        {
                            // Учитываем мзоны
                            FiscalizationTrue = CheckFiscalizationConditions(CommonPaymentSumm, chAcc);
                            // By precedence, PrintCheck becomes true when fiscal operation is on
                            // and the rules allow it, or whenever the work mode is VirtualEklz.
                            // Outside Russia it stays false and FiscalizationTrue stays true.
                            if (Application.DoFiscalOperation && (FiscalizationTrue != false) || Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.VirtualEklz)
                                PrintCheck = true;
                        }

                        text = ChecksAndText.GetCheckText(TerminalData.Data.Last_transaction.ToString(), TerminalData.Data.Last_receipt.ToString(), DateTime.Now, showsumm, amount_to_fiscal, chAcc,
                            PersonData.Data.Terminal_id.ToString(),
                            ProviderName, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                            Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"],
                            Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, Country.Russia, Application.clientsettings.PrintEmptyLine,
                            Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                            Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                            null,
                            // Вывод на печать ЗН КС (#52908)
                            Application.AgentDetailsDictionary.ContainsKey("KSFactoryNumber") ? Application.AgentDetailsDictionary["KSFactoryNumber"] : string.Empty,
                            Application.AgentDetailsDictionary.ContainsKey("NDSAccount") ? Application.AgentDetailsDictionary["NDSAccount"] : string.Empty,
                            Application.clientsettings.LegalSupport, Application.clientsettings.AdressLS, PrintCheck);

                        // если акция "Плати 700 и оплачивай дешевле", то распечатать информацию в чеке 
                        if (Application.GetCurrentCountry == Country.Russia && ProviderName == "Платон оплата маршрутной карты" && Application.currentSurrender != null)
                        {
                            // chAcc is parsed as a parameter string so the phone number requisite
                            // can be printed with the change details of the current surrender.
                            ClientServer.StringParser parser = new ClientServer.StringParser(chAcc);

                            string numberRequisite = parser.GetParamValue("phonenumber");
                            text += pelranix.ChecksAndText.GetChangeText(numberRequisite, Application.currentSurrender.SurrenderFrom, Application.currentSurrender.SurrenderTo, Application.currentSurrender.Comission, Application.currentSurrender.ProviderName);
                        }

                        // старый формат чека для непровайдерских - бонусные коды, купоны БФ, покупка акций и распределение пособий
                        if (Application.GetCurrentCountry == Country.Russia && Application.CurrentServiceId == "5000a")
                        {
                            // Replaces the whole text, including any surrender lines appended just
                            // above.
                            text = ChecksAndText.GetUnknownText(TerminalData.Data.Last_receipt, TerminalData.Data.Last_transaction, PersonData.Data.Terminal_id, DateTime.Now, chAcc, showsumm, amount_to_fiscal);
                        }

                        // старый формат чека для QuaWire пополнения
                        try
                        {
                            if (!string.IsNullOrEmpty(chAcc) && Application.GetCurrentCountry == Country.Russia && chAcc.Contains("QWPhone") && chAcc.Contains("PCardNumber"))
                            {
                                // Also replaces the text. When both special formats apply, this
                                // later one wins.
                                text = ChecksAndText.GetQWPCardText(TerminalData.Data.Last_receipt, TerminalData.Data.Last_transaction,
                           PersonData.Data.Terminal_id, DateTime.Now, chAcc, showsumm, amount_to_fiscal);
                            }
                        }
                        catch
                        {
                        }

                        // Печать чека если оплата для терминала
                        if (Application.clientsettings.PaymentForTerminal && Application.GetCurrentCountry == Country.Belarus && amount_from < 200)
                        {
                            // An extra receipt is printed first; the two-second pause holds this
                            // thread before the main receipt is built.
                            string doNotThrow = ChecksAndText.GetPaymentForTerminalText();
                            Application.AsyncPrint(doNotThrow);
                            Thread.Sleep(2000);
                            // Rebuilds the receipt with amount_to_fiscal for both amounts,
                            // "Default" in the place of the NDS account and PrintCheck false,
                            // discarding any earlier format.
                            text = ChecksAndText.GetCheckText(TerminalData.Data.Last_transaction.ToString(), TerminalData.Data.Last_receipt.ToString(), DateTime.Now, amount_to_fiscal, amount_to_fiscal, chAcc,
                                PersonData.Data.Terminal_id.ToString(),
                                ProviderName, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"],
                                Application.AgentDetailsDictionary["Owner_Phone"], Application.AgentDetailsDictionary["Address"], Application.AgentDetailsDictionary["AddCheckText"],
                                Application.clientsettings.ShortCheck, Application.clientsettings.LongCheck, Country.Russia, Application.clientsettings.PrintEmptyLine,
                                Application.clientsettings.CurrentInterfaceTheme, Application.UIDataLayerManager.GetItemGroupId(Application.LastItem),
                                Application.AgentDetailsDictionary.ContainsKey("SupportPhone") ? Application.AgentDetailsDictionary["SupportPhone"] : string.Empty,
                                null,
                                // Вывод на печать ЗН КС (#52908)
                                Application.AgentDetailsDictionary.ContainsKey("KSFactoryNumber") ? Application.AgentDetailsDictionary["KSFactoryNumber"] : string.Empty,
                                "Default",
                                Application.clientsettings.LegalSupport, Application.clientsettings.AdressLS, false);
                        }

                        if (xResult)
                        {
                            // The promotion-win lines are appended after every format choice, so
                            // they appear whichever format was used.
                            text += Environment.NewLine + "----------------------------------------";
                            text += Environment.NewLine + "Поздравляем, Вы выиграли в акции!";
                            text += Environment.NewLine + "Ваш платеж прошел без комиссии!" + Environment.NewLine;
                        }

                        // Печать на фискальном регистраторе
                        if (Application.DoFiscalOperation && (FiscalizationTrue != false))
                        {
                            if (TerminalStatus.InStatus((long)TerminalStatus.iTerminalStatuses.Устройство_печати_не_исправно)
                                || TerminalStatus.InStatus((long)TerminalStatus.iTerminalStatuses.Закончилась_бумага_в_ФР)
                                || TerminalStatus.InStatus((long)TerminalStatus.iTerminalStatuses.Критическое_состояние_ФР))
                            {
                                // With any of these printer faults and IsWorkPrintTroubles set,
                                // nothing is printed for this payment.
                                if (Application.clientsettings.IsWorkPrintTroubles)
                                    return;
                            }

                            if (amount_from > Application.MaxPaymentSum)
                            {
                                // Печать фильма
                                if ((chAcc.Contains("tour=1") || IsNightIteraction == true) && Application.GetCurrentCountry == Country.Russia)
                                {
                                    // Payments above MaxPaymentSum whose account carries tour=1,
                                    // or that were flagged by the service check at the top, in
                                    // Russia, go through PrintBigPayment and skip the regular
                                    // fiscal check.
                                    Application.PrintBigPayment(TerminalData.Data.Last_transaction, TerminalData.Data.Last_receipt, showsumm, amount_to_fiscal, chAcc, ProviderName, true);
                                    return;
                                }
                            }

                            // Печатаем фискально
                            PrintFiscalCheckParams prm = new PrintFiscalCheckParams(amount_from, amount_to, CommonPaymentSumm, "", text);

                            // The fiscal print is queued only when OpenCheck succeeds; otherwise
                            // this payment gets no receipt on this path.
                            if (Application.FiscalPrinterForMainForm.OpenCheck(false))
                            {
                                Application.AsyncFiscalPrint(prm);
                            }
                        }
                        else
                        {
                            if (amount_from > Application.MaxPaymentSum)
                            {
                                // Печать фильма
                                if ((chAcc.Contains("tour=1") || IsNightIteraction == true) && Application.GetCurrentCountry == Country.Russia)
                                {
                                    // Same large-payment rule as the fiscal branch, but the final
                                    // argument is false because fiscalization was not chosen.
                                    Application.PrintBigPayment(TerminalData.Data.Last_transaction, TerminalData.Data.Last_receipt, showsumm, amount_to_fiscal, chAcc, ProviderName, false);
                                    return;
                                }
                            }

                            // In VirtualEklz mode a successfully queued virtual fiscal print ends
                            // the method. If it was not queued, execution falls through to plain
                            // printing.
                            if (Application.clientsettings.IntegratorWorkMode == pelranix.Enums.IntegratorWorkMode103.VirtualEklz && PrintVirtualEklzFiscalCheck(text))
                                return;


                            // Печатаем без фискализации 
                            if (!Application.cashReceipt2)
                                Application.AsyncPrint(text);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures while building or printing the receipt are logged, but the
                        // payment itself has already been accepted above.
                        Logs.AddToProgrammerLog("Текст чека не сформирован");
                        Logs.AddToExceptionLog( ex);
                    }
                }

            }
            catch (Exception ex)
            {
                // The outer catch covers Payment_Accept and the on-screen text, so the caller
                // never sees an exception from this method.
                Logs.AddToExceptionLog("BasePaymentAcceptPageType.DownloadComplete()", ex);
            }

        }

        /// <summary>
        ///     Деструктори
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Only the base timer cleanup runs; the extra try keeps Dispose from throwing.
                base.Dispose();
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Проверяет следует ли печатать фискальный чек
        /// </summary>
        /// <param name="PaymentSum"></param>
        /// <param name="accountNumber"></param>
        /// <returns></returns>
        private bool CheckFiscalizationConditions(decimal PaymentSum, string accountNumber)
        {
            //возвращаемое значение, значит все ок и можно выводить деньги
            bool result = true;

            //проверка - реализована в целях отключения все фискальных правил
            if (Application.DoFiscalOperation)
            {
                // Fiscal rules are checked only when fiscal operation is on. Otherwise the method
                // returns its default of true.
                Logs.AddToProgrammerLog("Application.DoFiscalOperation");
                try
                {
                    if (Application.clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.pfmCommon)
                    {
                        // Common mode fiscalizes every payment.
                        result = true;
                    }
                    else if (Application.clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.pfmZonal)
                    {
                        int groupId = Application.UIDataLayerManager.GetItemGroupId(Application.LastItem);
                        // Zonal mode applies the per-group rules to the sum. An item without a
                        // group (negative id) keeps the default true.
                        if (groupId >= 0)
                            result = RealFiscalSettingsManager.Instance.IsMatchRules(groupId, PaymentSum);
                    }
                    else if (Application.clientsettings.RealFiscalizationMode == PaymentFiscalizationMode.pfmPup)
                    {
                        Logs.AddToProgrammerLog(string.Format("acc={0};sum={1};settings={2}", accountNumber, PaymentSum, (decimal)Application.clientsettings.PupsMaxPaymentSum));
                        if (ArchivalPaymentBase.Payments != null && ArchivalPaymentBase.Payments.Count > 0)
                        {
                            // Counts earlier archived payments to the same account. For example,
                            // with PupsPaymentCount 3, a fourth earlier payment gives count 4,
                            // which is above 3, so the result is false. A sum equal to
                            // PupsMaxPaymentSum is also refused.
                            int count = ArchivalPaymentBase.Payments.Count(p => p.AccountNumber == accountNumber);
                            Logs.AddToProgrammerLog(string.Format("count={0}", count));
                            if (count > Application.clientsettings.PupsPaymentCount || PaymentSum >= (decimal)Application.clientsettings.PupsMaxPaymentSum)
                            {
                                result = false;
                            }
                        }
                        else
                            result = true;
                    }
                }
                catch (Exception ex)
                {
                    Logs.AddToExceptionLog("Ошибка при определении правил фискализации(на реальном ФР)", ex);
                    // Errors while reading the rules fall back to fiscalizing the payment.
                    result = true;
                }

            }

            return result;
        }

        /// <summary>
        /// Печать фискального чека на соответствующем терминале
        /// </summary>
        /// <param name="txt"></param>
        /// <returns></returns>
        private bool PrintVirtualEklzFiscalCheck(string txt)
        {
            // The return value is true only when the text was actually queued; the caller then
            // skips the plain print.
            bool queued = false;

            // Proceeds only when a virtual fiscal log is configured or legal support is on, and
            // then only if one exists.
            if (FiscalizationSettingsManager.Instance.IsVeklzExists || Application.clientsettings.LegalSupport)
            {
                if (VirtualEklz.IsExistVeklz)
                {
                    // добавляем в чек
                    if (VirtualEklz.IsExistVeklz)
                        VirtualEklz.Payment(Application.LastPaymentSumm, DateTime.Now);
                    FiscalContext fc = VirtualEklz.Context;
                    if (fc != null)
                    {
                        //Печать через асинхрон и добавление в состояния печати
                        if (Application.CanPrintFakeFiscalChecks)
                        {
                            // The text and fiscal context are handed to the application's
                            // asynchronous fake-fiscal print.
                            Application.AsyncFakeFiscalPrint(txt, fc);
                            queued = true;
                        }
                        else
                        {
                            // When the application refuses fake fiscal prints this is only logged
                            // and queued stays false, so the caller prints the text plainly unless
                            // cashReceipt2 is set.
                            Logs.AddToProgrammerLog("BasePaymentAcceptPageType() - приложение указало, что не может печатать фискальные чеки. Ошибка!!!");
                        }
                    }
                }
            }

            return queued;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="amount_from"></param>
        /// <param name="amount_to"></param>
        /// <param name="service_name"></param>
        /// <param name="text"></param>
        private void PrintReceiptOnline54FZ(decimal amount_from, decimal amount_to, string service_name, string text)
        {
            try
            {
                List<CalculationSubject> calculation_subjects = new List<CalculationSubject>();

                // The commission is the difference between paid and credited amounts. For example,
                // from 105 and to 100 gives subjects 100 for the service and 5 for the agent fee.
                decimal commission = amount_from - amount_to;
                // Сумму основного платежа первым субъектом расчета
                calculation_subjects.Add(new CalculationSubject() { SubjectName = service_name, ProviderPhone = string.Empty, Sum = (double)amount_to });

                // Учет акции "Плати 700 и оплачивай дешевле"
                if (Application.currentSurrender != null)
                {
                    calculation_subjects.Add(new CalculationSubject() { SubjectName = Application.currentSurrender.ProviderName, ProviderPhone = string.Empty, Sum = (double)Application.currentSurrender.SurrenderTo });
                    // With a surrender, its SurrenderTo becomes another subject and its commission
                    // is added. Continuing the example, SurrenderTo 20 and commission 2 give
                    // subjects 100, 20 and 7.
                    commission += Application.currentSurrender.Comission;
                }

                // все, что лишнее - другие субъекты расчета
                if (commission != 0)
                {
                    // A zero commission adds no agent-fee subject.
                    calculation_subjects.Add(new CalculationSubject() { SubjectName = "Агентское вознаграждение", Sum = (double)commission });
                }


                //Применяем суммы в отдельный асинхрон, так как печать занимает много времени
                Action<List<CalculationSubject>, string> acc = Application.MakeCashReceipt54FZ;
                // The receipt is made on a thread-pool thread so the UI is not held up. Exceptions
                // inside MakeCashReceipt54FZ are not caught by this try.
                acc.BeginInvoke(calculation_subjects, text, null, null);                
            }
            catch(Exception ex)
            {
                Logs.AddToExceptionLog("BasePaymentAcceptPageType.PrintReceiptOnline54FZ()", ex);
            }
        }

        /// <summary>
        ///     Время ожидания на странице
        /// </summary>
        public virtual int TimeOnPage
        {
            get
            {
                // Five seconds: the timer first fires at 5000 ms and then every second until the
                // elapsed time passes 5 s and MayBeRefresh allows it.
                return 5;
            }
        }

        /// <summary>
        ///     Можно ли обновлять страницу
        /// </summary>
        public virtual bool MayBeRefresh
        {
            get
            {
                // The base type always allows refresh; subclasses may override this.
                return true;
            }
        }
    }

    public class ZK_PaymentAccept : BasePaymentAcceptPageType<Pages.ZahlKult.ZKOk>
    {
        public ZK_PaymentAccept(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            // On timeout the accept screen returns to the main menu page type.
            Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override bool MayBeRefresh
        {
            get
            {
                // The auto-return waits until CurrentPaymentSum is zero. Until then the timer
                // keeps retrying every second without calling Handle.
                return Application.CurrentPaymentSum == 0;
            }
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // The validator is deactivated after the base method returns, so this runs even when
            // the base took an early return on one of its print paths.
            Application.DesactivateValidator();
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Errors from creating the main page type are swallowed, so a failing button leaves
            // the user on this screen.
            try
            {
                if (obj is UI.VELRELINNavigationButton)
                {
                    // Every VELRELIN navigation button leads to the main menu.
                    Application.CurrentPageType = ZK_MainFactory.GetInstance(Application, true);
                }
            }
            catch (Exception)
            {
            }
        }

     
    }
}

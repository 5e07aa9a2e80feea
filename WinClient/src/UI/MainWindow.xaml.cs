/*
 * Runs the main window of a payment client. The constructor puts payments stuck in Edit status
 * back in the queue, starts an update thread if the settings ask for one, and starts the send
 * scheduler, whose payment-sent event writes a text receipt. It also loads the phone base. When
 * the page loads, it builds the provider tree from the data layer, applies the saved ban list and
 * the provider-type overrides, and hooks payment-count and balance events that rewrite the status
 * texts through the Dispatcher. Tree clicks, search-result clicks and F1 all end in
 * ShowPaymentPage, which reuses one static PaymentHostWindow and places it beside this window. Two
 * side windows, the payment list and the top providers, follow this window's moves, minimise and
 * restore, while the menu handlers cover updates, fiscal reports, server downloads and Excel
 * payment import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using WinClient.DataLayer;
using pelranix;
using System.Diagnostics;
using System.Timers;
using WinClient.Core;
using WinClient.UI.PaymentWindows;
using System.Threading;
using System.IO;
using ClientSettings = WinClient.Helpers.ClientSettings;
using WinClient.ViewModel;
using ServerDAL;
using WinClient.Helpers;

namespace WinClient.UI
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Window state seen by the previous StateChanged call. Comparing it with the new state
        /// tells a restore from a minimise. It starts as the enum default, Normal, so the first
        /// minimise is mirrored onto the side windows.
        /// </summary>
        private WindowState prevState;
        /// <summary>
        /// Read once in the constructor to choose the update mode. Page_Loaded and the fiscal
        /// handlers create their own ClientSettings instead of using this field.
        /// </summary>
        private ClientSettings settings;
        /// <summary>
        /// Data-layer instance from UIDataLayerManagerFactory. It supplies the menu roots, item and
        /// provider lookups, search filtering and the disabled-provider list used across this
        /// window.
        /// </summary>
        private IUIDataLayerManager UIDataLayerManager { get; set; }

        /// <summary>
        /// Payment store from PaymentBaseFactory. It holds the payments list, the unsent count and
        /// the count-change event. SetBalance reads PaymentBaseFactory.GetInstance() directly
        /// rather than this property.
        /// </summary>
        private IPaymentBase PaymentBase { get; set; }
        /// <summary>
        /// Time of the most recent activation, written in Window_Activated.
        /// </summary>
        private DateTime lastAction;

        //Отдельное окно для списка платежей
        private PaymentListWindow PaymentListWnd { get; set; }

        //Отдельное окно для отображения запрещенных провайдеров
        private TOPProvidersWindow TopProvidersWnd { get; set; }
        //Окно обновления
        private WinClient.UI.Update.UpdateWindow UpdateWindow
        {
            // Shared by the Check branch of Update and by UpdateItem_Click. Both reuse it while
            // IsOpen is true and create a new window when it is null or no longer open.
            get;
            set;
        }
        /// <summary>
        /// Starts true, so the first activation brings the side windows forward. Window_Activated
        /// clears it after doing so, and Window_Deactivated sets it again.
        /// </summary>
        private bool doActivate = true;

        /// <summary>
        /// Loaded from config\phones.xml in the constructor. It stays null when loading throws,
        /// because that exception is only logged.
        /// </summary>
        private IPhoneBase PhoneBase { get; set; }

        /// <summary>
        /// Static, so every MainWindow instance shares one payment host window. ShowPaymentPage
        /// creates it when it is null or closed, and otherwise swaps its page and activates it.
        /// </summary>
        public static UI.PaymentWindows.PaymentHostWindow PaymentWindow { get; set; }

        /// <summary>
        /// Runs before Page_Loaded. The order matters: PaymentBase must be assigned before
        /// RemoveEditPayments reads it, and settings must exist before the update mode is read.
        /// Only the phone-base load is wrapped in a try, so any other exception leaves the
        /// constructor.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            //А первым делом биндим к UIManager
            UIDataLayerManager = UIDataLayerManagerFactory.GetInstance();

            PaymentBase = PaymentBaseFactory.GetInstance();

            // At startup, payments left in Edit status go back to InQueue and are saved, so they
            // re-enter the send queue instead of staying in Edit.
            RemoveEditPayments();

            settings = new ClientSettings();
            // The stored integer is cast straight to UpdateMode. Any value other than
            // BackgroundOrStartup or Check starts no update thread.
            UpdateMode updateMode = (UpdateMode)settings.UpdateMode;
            if (updateMode == UpdateMode.BackgroundOrStartup || updateMode == UpdateMode.Check)
            {
                // A separate thread keeps the update check off the constructor. IsBackground lets
                // the process exit without waiting for it. The mode goes in as the thread's object
                // argument and is cast back in Update.
                Thread updateThread = new Thread(Update);
                updateThread.IsBackground = true;
                updateThread.Start(updateMode);
            }

            // The constructor starts the scheduler here. The balance and configuration menu items
            // call Start again after they queue an update.
            Core.Schedulers.ServiceSendWorkerSheduler.Start();
            // Each payment the scheduler reports as sent is passed to
            // ServiceSendWorkerSheduler_onSendPayment, which writes a receipt file. This class
            // never unsubscribes the handler.
            Core.Schedulers.ServiceSendWorkerSheduler.onSendPayment += new Action<PaymentDto>(ServiceSendWorkerSheduler_onSendPayment);

            // Called only for its side effect of creating the commission instance at startup. The
            // returned object is discarded.
            CommissionFactory.GetInstance();

            // These two menu items are only ever made visible, and only when their flag is set.
            // Nothing in this class hides them again.
            if(SecretSettings.Import)
            {
                importMenuItem.Visibility = System.Windows.Visibility.Visible;
            }
            if(SecretSettings.TopFromServer)
            {
                topProvidersMenuItem.Visibility = System.Windows.Visibility.Visible;
            }

            try
            {
                // The path is built from the current working directory, not from the executable's
                // folder, so the file is found only relative to where the process was started.
                PhoneBase = new PhoneBase(Environment.CurrentDirectory + "\\config\\phones.xml");
            }
            catch (Exception exc)
            {
                // A missing or unreadable phones file is logged and leaves PhoneBase null. The
                // window still opens.
                pelranix.Logs.AddToExceptionLog(exc);
            }
        }

        /// <summary>
        /// Writes one receipt per sent payment into SecretSettings.CheckPath, named after the
        /// receipt number; for example, receipt 1234 becomes CheckPath/1234.txt. It touches no UI
        /// elements, only the file system.
        /// </summary>
        private void ServiceSendWorkerSheduler_onSendPayment(PaymentDto obj)
        {
            try
            {
                // No file is written when the path is empty or the folder does not exist. The
                // folder is never created here.
                if (!string.IsNullOrEmpty(SecretSettings.CheckPath) && Directory.Exists(SecretSettings.CheckPath))
                {
                    // Uses a forward slash as the separator, which the Windows file APIs accept
                    // just like a backslash.
                    string path = SecretSettings.CheckPath + "/" + obj.ReceiptNumber.ToString() + ".txt";
                    // The provider label comes from a service-ID lookup. If that lookup returns
                    // null, reading Label throws and the catch below only logs it.
                    List<string> text = CheckImportHelper.GetTextCheck(obj, UIDataLayerManager.GetProviderByServiceId(obj.ServiceID).Label);
                    // File.Create creates or truncates the file, and the returned stream is
                    // disposed at once so that WriteAllLines can open the same path.
                    File.Create(path).Dispose();
                    // The lines are written in code page 1251, the Windows Cyrillic encoding, not
                    // in UTF-8.
                    File.WriteAllLines(path, text.ToArray(), Encoding.GetEncoding(1251));
                }
            }
            catch (Exception exc)
            {
                // Any failure, including an unknown service ID or an I/O error, is only logged.
                // The sent payment itself is not affected.
                pelranix.Logs.AddToExceptionLog(exc);
            }
        }

        /// <summary>
        /// Thread entry for the startup update; msg carries the UpdateMode. BackgroundOrStartup
        /// downloads at once and offers a restart. Check only asks whether to open the update
        /// window. The message boxes are shown from this worker thread, while the window is created
        /// on the UI thread through the Dispatcher.
        /// </summary>
        private void Update(object msg)
        {
            UpdateMode updateMode = (UpdateMode)msg;
            // The updater is always built with the Russia country value.
            WinClient.Core.Update.Updater updater = new WinClient.Core.Update.Updater(ClientServer.Country.Russia);
            if (updateMode == UpdateMode.BackgroundOrStartup)
            {
                bool restart;
                // Update returns true on success and reports through restart whether a restart is
                // needed. A failed update, or one that needs no restart, ends with no message.
                if (updater.Update(out restart))
                {
                    if (restart)
                    {
                        if (System.Windows.MessageBox.Show("Загрузка обновлений завершена. Изменения вступят в силу после перезапуска программы. Выполнить перезапуск?", "Оповещение", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            // Runs only when the user agrees to restart, and the thread then
                            // returns. If the user declines, the downloaded update takes effect on
                            // the next start, as the message says.
                            updater.StartSattelite();
                            return;
                        }
                    }
                }
            }
            else if(updateMode == UpdateMode.Check)
            {
                try
                {
                    // Only checks whether a newer version exists. Nothing is downloaded in this
                    // branch.
                    bool newVersionExists = updater.CheckNewVersion();
                    if (newVersionExists)
                    {
                        // Skips the prompt while an update window is already open.
                        if (UpdateWindow == null || !UpdateWindow.IsOpen)
                        {
                            if (System.Windows.MessageBox.Show("Доступна новая версия Win Client. Загрузить?", "Оповещение", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                            {
                                // Checked again after the prompt, because the update window can be
                                // opened from the menu while the message box is waiting for an
                                // answer.
                                if (UpdateWindow == null || !UpdateWindow.IsOpen)
                                {
                                    // The window must be created on the UI thread. Invoke at Send
                                    // priority runs the creation there and blocks this worker
                                    // until it finishes.
                                    this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                                        {
                                            WinClient.UI.Update.UpdatePage page = new WinClient.UI.Update.UpdatePage();
                                            UpdateWindow = new WinClient.UI.Update.UpdateWindow(page);
                                            // The page and the window refer to each other: the
                                            // window is built around the page, and then the page
                                            // is given its host.
                                            page.WindowHost = UpdateWindow;
                                            UpdateWindow.Show();
                                        }));
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Нормализует статусы платежей.
        /// </summary>
        private void RemoveEditPayments()
        { 
            try
            {
                // Statuses are changed on the objects in the list returned by Payments, and the
                // whole list is then passed to Update to be stored. An empty list passes through
                // the loop unchanged.
                List<PaymentDto> payments = PaymentBase.Payments;
                foreach (var p in payments)
                {
                    // Only Edit is rewritten, to InQueue. Every other status is kept as it is.
                    if (p.Status == PaymentStatus.Edit)
                        p.Status = PaymentStatus.InQueue;
                }
                PaymentBase.Update(payments);
            }
            catch(Exception exc)
            {
                // On failure the error is logged and startup continues with the statuses as
                // stored.
                Logs.AddToExceptionLog(exc);
            }
        }

        #region Управление "деревом"
        //На данный момент события изменения размера окна(реакия дерева меню на это изменение) нет

        /// <summary>
        /// Реагирует на нажатие мыши по провайдеру, которое вернет пользователя к форме оплаты.
        /// </summary>
        /// <param name="sender">Объект, вызываший событие.</param>
        /// <param name="e">Параметры вызванного события.</param>
        private void OnTreeViewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any exception in this handler is swallowed, so a failing page factory or window call
            // leaves no trace and shows no message.
            try
            {
                ViewModel.TreeViewItemViewModel item = Tree.SelectedItem as ViewModel.TreeViewItemViewModel;
                if (item != null)
                {
                    // Every mouse-up toggles expansion of the selected node, so one click opens or
                    // closes a group. Handled stops the event from reaching parent elements.
                    item.IsExpanded = !item.IsExpanded;
                    e.Handled = true;

                    // Group nodes carry a menu item that is not a ProviderItem and stop after the
                    // toggle. Only provider nodes go on to open a payment page.
                    ProviderItem provider = item.MenuItem as ProviderItem;

                    if (provider != null)
                    {
                        // A blocked provider shows a message and opens no page.
                        if (provider.IsBlocked)
                        {
                            System.Windows.MessageBox.Show("Провайдер отключен");
                            return;
                        }
                        // The factory can return null for a provider it has no page for.
                        // ShowPaymentPage then shows the "not available in this version" message.
                        PaymentPage pg = PaymentWindowFactory.GetPage(provider, PageType.Pay, null);
                        ShowPaymentPage(pg, provider.Keyboard);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows the page in the shared PaymentWindow. It creates the window when there is none or
        /// when the last one was closed; otherwise it puts the page into the existing window and
        /// activates it. The work is queued with BeginInvoke, so it runs after the caller returns.
        /// The host's top sits 5 pixels below this window's top, and the host goes to the left of
        /// this window if it fits, otherwise to the right.
        /// </summary>
        private void ShowPaymentPage(UI.PaymentWindows.PaymentPage paymentPage, KeyBoardType keyboardType)
        {
            if (paymentPage != null)
            {
                // A closed WPF window cannot be shown again, so IsClosed means a new host is
                // needed rather than a page swap.
                if(PaymentWindow == null || PaymentWindow.IsClosed)
                {
                    Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        PaymentWindow = new PaymentHostWindow(paymentPage);
                        paymentPage.HostWindow = PaymentWindow;
                        // The page is measured and arranged by hand so that ActualWidth is known
                        // before the window is placed. That width decides whether the host fits on
                        // the left.
                        paymentPage.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
                        paymentPage.Arrange(new System.Windows.Rect(paymentPage.DesiredSize));

                        PaymentWindow.Top = this.Top + 5;
                        // QWERTY pages keep a 25-pixel gap and other keyboards a 16-pixel gap. For
                        // example, with Left 600, page width 400 and QWERTY, 600-400-25 = 175 > 0,
                        // so the host is placed at 175. With Left 300 the result is -125, so the
                        // host goes to Left + Width + 10.
                        if (keyboardType == KeyBoardType.QWERTY)
                        {
                            if ((this.Left - paymentPage.ActualWidth - 25) > 0.0)
                            {
                                PaymentWindow.Left = this.Left - paymentPage.ActualWidth - 25;
                            }
                            else
                            {
                                // The right-side fallback is 10 pixels past this window's right
                                // edge, for every keyboard type.
                                PaymentWindow.Left = this.Left + this.Width + 10;
                            }
                        }
                        else
                        {
                            if ((this.Left - paymentPage.ActualWidth - 16) > 0.0)
                            {
                                PaymentWindow.Left = this.Left - paymentPage.ActualWidth - 16;
                            }
                            else
                            {
                                PaymentWindow.Left = this.Left + this.Width + 10;
                            }
                        }

                        // Show rather than ShowDialog, so the main window stays usable while a
                        // payment page is open.
                        PaymentWindow.Show();
                    }));
                }
                else
                {
                    // Same placement rules as the creation branch, but the existing host window is
                    // reused.
                    Dispatcher.BeginInvoke(new ThreadStart(() =>
                    {
                        paymentPage.Measure(new System.Windows.Size(Double.PositiveInfinity, Double.PositiveInfinity));
                        paymentPage.Arrange(new System.Windows.Rect(paymentPage.DesiredSize));

                        PaymentWindow.Top = this.Top + 5;
                        if (keyboardType == KeyBoardType.QWERTY)
                        {
                            if ((this.Left - paymentPage.ActualWidth - 25) > 0.0)
                            {
                                PaymentWindow.Left = this.Left - paymentPage.ActualWidth - 25;
                            }
                            else
                            {
                                PaymentWindow.Left = this.Left + this.Width + 10;
                            }
                        }
                        else
                        {
                            if ((this.Left - paymentPage.ActualWidth - 16) > 0.0)
                            {
                                PaymentWindow.Left = this.Left - paymentPage.ActualWidth - 16;
                            }
                            else
                            {
                                PaymentWindow.Left = this.Left + this.Width + 10;
                            }
                        }

                        // SetPage replaces the displayed page, and the page then gets its
                        // HostWindow, as in the creation branch.
                        PaymentWindow.SetPage(paymentPage);
                        paymentPage.HostWindow = PaymentWindow;
                        // Activate brings the reused host to the front, since it may be behind
                        // this window.
                        PaymentWindow.Activate();
                    }));
                }
            }
            else
            {
                // Reached when the page factory returned null for the provider.
                System.Windows.MessageBox.Show("Извините! Данный провайдер еще недоступен в этой версии программы!");
            }
        }
        #endregion

        /// <summary>
        /// Реагирует на загрузку визуального элемента.
        /// </summary>
        /// <param name="sender">Объект, вызывающий событие.</param>
        /// <param name="e">Параметры вызванного события.</param>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The theme is set before any item lookups. GetRoot below is also asked for Classic
            // explicitly.
            UIDataLayerManager.CurrentTheme = Theme.Classic;

            // Item 5100 gets its keyboard and label changed before the tree is built, so the tree
            // shows the new label. A missing item, or one that is not a ProviderItem, is skipped.
            ProviderItem qiwiProvider = UIDataLayerManager.GetItemById(5100) as ProviderItem;
            if (qiwiProvider != null)
            {
                qiwiProvider.SetKeyboardType(KeyBoardType.Numeric);
                qiwiProvider.SetLabel("Qiwi Visa Wallet");
            }

            // The roots are read first. The ban list and type overrides below change items in the
            // data layer before the tree model is created from these roots.
            List<pelranix.MenuItem> roots = UIDataLayerManager.GetRoot(Theme.Classic);  //Загружает меню
            try
            {
                // The saved ban list is applied only when its file exists. BanProvider_Click saves
                // a server list through the same manager, so a download is applied again on later
                // starts.
                if(File.Exists(Environment.CurrentDirectory + "\\config\\banproviders.xml"))
                {
                    var banList = Core.BanProvidersManager.Load();
                    // Errors while loading or applying the ban list are logged, and the tree is
                    // still built.
                    UIDataLayerManager.UpdateDisableProviderList(banList.ToArray());
                    pelranix.Logs.AddMessageToLog("Запрещенные провайдеры были установлены");
                }
            }
            catch(Exception exc)
            {
                Logs.AddToExceptionLog(exc);
            }

            try
            {
                // Each listed item gets a fixed ProviderType, and two of them get new labels. The
                // whole block shares one try, so the first lookup that returns null throws and
                // skips every override after it.
                if (SecretSettings.XPlatProviders)
                {
                    UIDataLayerManager.GetItemById(7003).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(7032).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(7033).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(7165).ProviderType = PaymentClientTypeProvider.Both;
                    UIDataLayerManager.GetItemById(7164).ProviderType = PaymentClientTypeProvider.Both;
                    UIDataLayerManager.GetItemById(6175).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(6176).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(6177).ProviderType = PaymentClientTypeProvider.OnlyWinClient;
                    UIDataLayerManager.GetItemById(6178).ProviderType = PaymentClientTypeProvider.OnlyWinClient;

                    (UIDataLayerManager.GetItemById(7165) as ProviderItem).SetLabel("Коммунальные платежи Москва");
                    (UIDataLayerManager.GetItemById(7164) as ProviderItem).SetLabel("Мосэнергосбыт");
                }
            }
            catch(Exception exc)
            {
                Logs.AddToExceptionLog(exc);
            }

            /*
             * В ViewModel.TreeViewItemViewModel описывается модель дерева меню, создаются элементы модели, задаются их свойства.
             * Присваиваем источник модели дереву.
             */
            List<RootGroupItem> menu = new List<RootGroupItem>();
            // Every root is cast to RootGroupItem. A root of another type throws
            // InvalidCastException, which is not caught in this method.
            foreach (pelranix.MenuItem item in roots)
            {
                menu.Add((RootGroupItem)item);
            }
            // The view model wraps the root groups, and the tree binds to it through DataContext.
            RootViewModel model = new RootViewModel(menu);
            this.Tree.DataContext = model;

            // Sets the initial unsent-count text. After this, PaymentBase_OnPaymentCountChange
            // keeps it current.
            this.statusBox.Text = "На данный момент в базе " + this.PaymentBase.NotSendingCount.ToString() + " неотправленных платежей";
            this.PaymentBase.OnPaymentCountChange += new EventHandler(PaymentBase_OnPaymentCountChange);
            // The balance line is written only when this event fires. Nothing in this class calls
            // SetBalance directly.
            GlobalApp.OnBalanceChange += new EventHandler(GlobalApp_OnBalanceChange);

            //Показать окно со списком последних оплаченных платежей, если в настройках указано, что при запуске это окно надо показывать
            ClientSettings settings = new ClientSettings();
            // When the start option is set, this window moves to Left 100 and both side windows
            // open to its right. The payment list sits 180 pixels below this window's top, and the
            // top-providers window is level with it.
            if (settings.IsShowPaymetWindowOnStart)
            {
                // Left is set before the side windows are created, because their positions are
                // computed from Left + Width.
                this.Left = 100.0;
                this.PaymentListWnd = new PaymentListWindow(this.Top + 180, Left + Width);
                this.PaymentListWnd.Closed += new EventHandler(PaymentListWnd_Closed);
                // IsOpen is set before Show. The menu toggles read it to decide between opening a
                // window and closing it.
                this.PaymentListWnd.IsOpen = true;
                this.PaymentListWnd.Show();

                this.plMenuItem.IsChecked = true;


                this.TopProvidersWnd = new TOPProvidersWindow(this.Top, Left + Width);
                this.TopProvidersWnd.Closed += new EventHandler(TopProvidersWnd_Closed);
                this.TopProvidersWnd.IsOpen = true;
                this.TopProvidersWnd.Show();

                this.tpMenuItem.IsChecked = true;

                // The top-providers window is filled after it is shown, the same way
                // MenuItem_Click_1 does it.
                var topProviderBase = TOPProviderBaseFactory.GetInstance();
                TopProvidersWnd.UpdateWindow(topProviderBase.GetTopProviders());
            }
        }

        /// <summary>
        /// The balance event may be raised on any thread. On the UI thread SetBalance runs
        /// directly; otherwise it is marshalled with a blocking Invoke.
        /// </summary>
        void GlobalApp_OnBalanceChange(object sender, EventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
                SetBalance();
            else this.Dispatcher.Invoke(new ThreadStart(() => SetBalance()));
        }

        /// <summary>
        /// Builds the balance line. todayAmount adds up AmountFrom for payments stamped after
        /// midnight today. It leaves out state code 1010, cancelled payments that have no state,
        /// and three service IDs. The sum is used only when a day limit is shown.
        /// </summary>
        private void SetBalance()
        {
            // Stays zero if the query throws. A non-zero limit then shows in full, since nothing
            // is subtracted from it.
            decimal todayAmount = new decimal(0);
            try
            {
                // A payment that has a State is judged only by its code; one without falls back to
                // Status. The comparison is strict, so a payment stamped exactly at midnight is
                // left out. For example, 500 and 300 paid today, with the 300 cancelled and no
                // State, sum to 500.
                todayAmount =
            (from x in PaymentBaseFactory.GetInstance().Payments
             where
             x.ReceiptDateTime > DateTime.Today &&
             ((x.State != null && x.State.Code != 1010) ||
             (x.State == null && x.Status != PaymentStatus.Canceled))
             && x.ServiceID != "703a"
             && x.ServiceID != "720c"
             && x.ServiceID != "903"
             select x.AmountFrom).Sum();
            }
            catch { }

            // NoBalance hides the balance. In that case only the limit line is written if
            // ShowLimit is set; otherwise the text is left as it was.
            if (!SecretSettings.NoBalance)
            {
                // Credit terminals split the balance into credit and own funds. With Balance -200
                // and Overdraft 1000, the balance is negative, so credit is -1200, own is 0 and
                // the total is -1200. With Balance 300, credit is -1000, own is 300 and the total
                // is -700.
                if (TerminalData.Data.IsCreditPayTerminal)
                {
                    if (GlobalApp.Balance < 0)
                        this.balanceBox.Text = String.Format("Кредитных средств: {0}р   Собственных средств: {1}р\r\nИтого: {2}р",
                            GlobalApp.Balance - GlobalApp.Overdraft, 0, GlobalApp.Balance - GlobalApp.Overdraft);
                    else
                        this.balanceBox.Text = String.Format("Кредитных средств: {0}р   Собственных средств: {1}р\r\nИтого: {2}р",
                            -1 * GlobalApp.Overdraft, GlobalApp.Balance, GlobalApp.Balance - GlobalApp.Overdraft);
                }
                else if (SecretSettings.ShowLimit)
                {
                    // A day limit of 0 is shown as 0 without subtracting today's amount. Otherwise
                    // the remainder is shown; for example, a limit of 10000 with 2500 spent today
                    // shows 7500.
                    if(GlobalApp.DayLimit != 0)
                        this.balanceBox.Text = "Баланс: " + GlobalApp.Balance.ToString() + "    Дневной лимит: " + (GlobalApp.DayLimit - todayAmount).ToString();

                    else this.balanceBox.Text = "Баланс: " + GlobalApp.Balance.ToString() + "    Дневной лимит: " + GlobalApp.DayLimit.ToString();
                }
                else
                    this.balanceBox.Text = "Баланс: " + GlobalApp.Balance.ToString();
            }
            else
            {
                // Same limit rule as above, but without the balance part.
                if (SecretSettings.ShowLimit)
                {
                    if (GlobalApp.DayLimit != 0)
                        this.balanceBox.Text = "Дневной лимит: " + (GlobalApp.DayLimit - todayAmount).ToString();
                    else this.balanceBox.Text = "Дневной лимит: " + GlobalApp.DayLimit.ToString();
                }
            }
        }

        /// <summary>
        /// Writes the same text as Page_Loaded, marshalled to the UI thread when the event is
        /// raised elsewhere.
        /// </summary>
        private void PaymentBase_OnPaymentCountChange(object sender, EventArgs e)
        {
            if (this.Dispatcher.CheckAccess())
                this.statusBox.Text = "На данный момент в базе " + this.PaymentBase.NotSendingCount.ToString() + " неотправленных платежей";
            else
                this.Dispatcher.Invoke(new ThreadStart(() =>
                    this.statusBox.Text = "На данный момент в базе " + this.PaymentBase.NotSendingCount.ToString() + " неотправленных платежей"));
        }

        #region Обработчики кликов на пункты меню (txt)
        /// <summary>
        /// Запуск окна обновления
        /// </summary>
        private void UpdateItem_Click(object sender, RoutedEventArgs e)
        {
            // An open update window is focused instead of opening a second one. A new check window
            // is refused while Updater reports an update running.
            if (UpdateWindow == null || !UpdateWindow.IsOpen)
            {
                if(Core.Update.Updater.IsUpdateRunning)
                {
                    MessageBox.Show("Выполняется фоновое обновление. Повторите позднее");
                    return;
                }
                // Unlike the startup Check path, which uses UpdatePage, the menu opens a
                // CheckUpdatePage.
                var p = new WinClient.UI.Update.CheckUpdatePage();
                UpdateWindow = new WinClient.UI.Update.UpdateWindow(p);
                p.WindowHost = UpdateWindow;
                UpdateWindow.Show();
            }
            else
            {
                UpdateWindow.Focus();
            }
            
        }
        /// <summary>
        /// Принудительное завершение работы
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation, then shuts down the whole application, not just this window.
            if (MessageBox.Show("Вы действительно хотите выйти из программы?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// Показать список последних платежей
        /// </summary>
        private void PaymentList_Click(object sender, RoutedEventArgs e)
        {
            // Toggle. A new window is created when none exists or the last one is not open,
            // because a closed window cannot be shown again. The window is then shown if it is not
            // open, or closed if it is.
            if (this.PaymentListWnd == null || !this.PaymentListWnd.IsOpen)
            {
                // Placed to the right of this window, 180 pixels below its top, matching
                // Window_LocationChanged and Page_Loaded.
                this.PaymentListWnd = new PaymentListWindow(this.Top + 180, Left+Width);
                this.PaymentListWnd.Closed += new EventHandler(PaymentListWnd_Closed);
            }

            if (!this.PaymentListWnd.IsOpen)
            {
                this.PaymentListWnd.IsOpen = true;
                this.PaymentListWnd.Show();

                this.plMenuItem.IsChecked = true;
            }
            else
            {
                // Closing raises PaymentListWnd_Closed, which clears the menu checkmark.
                this.PaymentListWnd.Close();
            }

        }
        /// <summary>
        /// Вызов окнна при закрытии окна "Платежная ведомость"
        /// </summary>
        void PaymentListWnd_Closed(object sender, EventArgs e)
        {
            // Invoke keeps the checkmark change on the UI thread whatever thread raises Closed.
            this.Dispatcher.Invoke(new ThreadStart(() => this.plMenuItem.IsChecked = false));
        }
        /// <summary>
        /// Вызов окна при открытии "Популярные платежи"
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Same toggle as the payment list, but this window is placed level with this window's
            // top.
            if (this.TopProvidersWnd == null || !this.TopProvidersWnd.IsOpen)
            {
                this.TopProvidersWnd = new TOPProvidersWindow(this.Top, Left + Width);
                this.TopProvidersWnd.Closed += new EventHandler(TopProvidersWnd_Closed);
            }

            if (!this.TopProvidersWnd.IsOpen)
            {
                this.TopProvidersWnd.IsOpen = true;
                this.TopProvidersWnd.Show();

                // The top-provider list is reloaded each time the window is opened.
                var topProviderBase = TOPProviderBaseFactory.GetInstance();
                TopProvidersWnd.UpdateWindow(topProviderBase.GetTopProviders());

                this.tpMenuItem.IsChecked = true;
            }
            else
            {
                this.TopProvidersWnd.Close();
            }
        }

        /// <summary>
        /// Вызов окна при закрытии окна "Популярные платежи"
        /// </summary>
        void TopProvidersWnd_Closed(object sender, EventArgs e)
        {
            // Clears the checkmark on the UI thread, as PaymentListWnd_Closed does.
            this.Dispatcher.Invoke(new ThreadStart(() => this.tpMenuItem.IsChecked = false));
        }
        /// <summary>
        /// Получить с сервера актуальные данные о балансе
        /// </summary>
        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            // Queues a balance update, then calls Start on the scheduler, as the constructor does.
            Core.Schedulers.ServiceSendWorkerSheduler.Update(UpdateType.Balance);
            Core.Schedulers.ServiceSendWorkerSheduler.Start();
        }

        /// <summary>
        /// Получить с сервера обновленные данные о конфигурации терминала
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            // Queues a configuration update, then calls Start, in the same order as the balance
            // item.
            Core.Schedulers.ServiceSendWorkerSheduler.Update(UpdateType.Configuration);
            Core.Schedulers.ServiceSendWorkerSheduler.Start();
        }
        /// <summary>
        /// Проверка подключения
        /// </summary>
        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            // Reports internet and server reachability separately. The server test is a number
            // check with a fixed sample phone and service ID "1". Any exception replaces both
            // results with one general error message.
            string captionn = "Проверка связи";
            try
            {
                string phone = "9001234567";
                string serviceId = "1";
                // Both checks run on the UI thread, so the window does not respond until they
                // return.
                bool isInternetConnection = devices.ConnectionWrapper.TestConnection();
                bool isServerConnection = new WinClient.WebServices.WebServiceWrapper().CheckNumber(serviceId, phone);
                string msg = "Интернет: " + (isInternetConnection ? "связь есть." : "связи нет!") + Environment.NewLine;
                msg += "Сервер: " + (isServerConnection ? "связь есть." : "связи нет!");
                MessageBox.Show(msg, captionn, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            catch
            {
                MessageBox.Show("Во время проверки связи произошла ошибка!", captionn, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        /// <summary>
        /// Окно быстрого поиска
        /// </summary>
        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            // ShowDialog makes the search window modal, so the main window waits until it is
            // closed.
            FindProviderWindow findProviderWindow = new FindProviderWindow();
             findProviderWindow.ShowDialog();
            
        }
        /// <summary>
        /// Окно настроек
        /// </summary>
        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            // Also modal. Settings changes are read by later code through new ClientSettings
            // instances.
            SettingsWindow settingsWindow = new SettingsWindow();
             settingsWindow.ShowDialog();
        }
        /// <summary>
        /// Requires fiscal mode in the settings. If GlobalApp.FR is set, this calls XReport and
        /// shows LastErrorByte on failure. ResetLastMode runs after both success and failure.
        /// </summary>
        private void XReport_Click(object sender, RoutedEventArgs e)
        {
            if (!new ClientSettings().IsFiscal)
            {
                System.Windows.MessageBox.Show("ККМ не настроена на работу в фискальном режиме\r\nДля снятия отчетов необходимо изменить настройки",
                    "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (GlobalApp.FR != null)
            {
                if (!GlobalApp.FR.XReport())
                {
                    string msg = string.Format("Ошибка снятия X-отчета:{0}", GlobalApp.FR.LastErrorByte);
                    System.Windows.MessageBox.Show(msg, "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                GlobalApp.FR.ResetLastMode();
            }
            else
                System.Windows.MessageBox.Show("Нет возможности снять X-отчет. ККМ не подключена либо произошла внутренняя ошибка",
                   "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Same flow as XReport_Click, but for the Z report.
        /// </summary>
        private void ZReport_Click(object sender, RoutedEventArgs e)
        {
            if (!new ClientSettings().IsFiscal)
            {
                System.Windows.MessageBox.Show("ККМ не настроена на работу в фискальном режиме\r\nДля снятия отчетов необходимо изменить настройки",
                    "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (GlobalApp.FR != null)
            {
                if (!GlobalApp.FR.ZReport())
                {
                    string msg = string.Format("Ошибка снятия Z-отчета:{0}", GlobalApp.FR.LastErrorByte);
                    System.Windows.MessageBox.Show(msg, "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                GlobalApp.FR.ResetLastMode();
            }
            else
                System.Windows.MessageBox.Show("Нет возможности снять Z-отчет. ККМ не подключена либо произошла внутренняя ошибка",
                   "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Requires the online fiscal settings. Ready is read as a static flag after a new worker
        /// is created. On success a confirmation is shown; on failure the worker's own message is
        /// shown.
        /// </summary>
        private void Online54_DoOpenSession(object sender, RoutedEventArgs e)
        {
            if (!(new ClientSettings().IsFiscalOnline54))
            {
                System.Windows.MessageBox.Show("Не указаны настрйоки работы с ККТ-онлайн",
                    "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            Core.Workers.FiscalWorker_Online54 fr = new Core.Workers.FiscalWorker_Online54();
            if(!Core.Workers.FiscalWorker_Online54.Ready)
            {
                System.Windows.MessageBox.Show("ККТ не готова к работе",
                  "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string msg = string.Empty;
            // The worker reports its error text through msg, which is shown as it is.
            if (!fr.OpenSessionManual(out msg))
            {
                System.Windows.MessageBox.Show(msg);
                return;
            }
            System.Windows.MessageBox.Show("Смена в ККТ успешно открыта");
        }

        /// <summary>
        /// Same checks as opening a session, then closes the session manually.
        /// </summary>
        private void Online54_DoCloseSession(object sender, RoutedEventArgs e)
        {
            if (!(new ClientSettings().IsFiscalOnline54))
            {
                System.Windows.MessageBox.Show("Не указаны настрйоки работы с ККТ-онлайн",
                    "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            Core.Workers.FiscalWorker_Online54 fr = new Core.Workers.FiscalWorker_Online54();
            if (!Core.Workers.FiscalWorker_Online54.Ready)
            {
                System.Windows.MessageBox.Show("ККТ не готова к работе",
                  "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            string msg = string.Empty;
            if (!fr.CloseSessionManual(out msg))
            {
                System.Windows.MessageBox.Show(msg);
                return;
            }
            System.Windows.MessageBox.Show("Смена в ККТ успешно закрыта");
        }

        /// <summary>
        /// Same checks, then prints the money counters.
        /// </summary>
        private void Online54_DoCalculationReport(object sender, RoutedEventArgs e)
        {
            if (!(new ClientSettings().IsFiscalOnline54))
            {
                System.Windows.MessageBox.Show("Не указаны настрйоки работы с ККТ-онлайн",
                    "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            Core.Workers.FiscalWorker_Online54 fr = new Core.Workers.FiscalWorker_Online54();
            if (!Core.Workers.FiscalWorker_Online54.Ready)
            {
                System.Windows.MessageBox.Show("ККТ не готова к работе",
                  "WinClient", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

           string msg = string.Empty;
           // Only a failure shows a message. Unlike the session handlers, success shows nothing.
           if(!fr.MoneyCountersPrint(out msg))
           {
               System.Windows.MessageBox.Show(msg);
               return;
           }
        }

        /// <summary>
        /// F1 opens the AnyMobile page with the numeric keyboard through ShowPaymentPage. Errors
        /// are swallowed.
        /// </summary>
        private void WindowKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                var page = new AnyMobile();
                try
                {
                    ShowPaymentPage(page, KeyBoardType.Numeric);
                }
                catch { }
            }
        }

        /// <summary>
        /// Downloads custom providers from the server and saves them. As the message says, the
        /// program must be restarted before they take effect. Errors go only to the programmer log,
        /// with no message to the user.
        /// </summary>
        private void lcpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WinClient.WebServices.WebServiceWrapper wrapper = new WinClient.WebServices.WebServiceWrapper();
                IList<ClientServer.CustomProviderMF> customProviders = wrapper.GetCustomProviders();
                // A null list is not saved. Reading its Count on the next line then throws, which
                // ends in the catch.
                if (customProviders != null) CustomProviderClientManager.SaveCustomProviders(customProviders);
                string msg = "Кастомные провайдеры в количестве " + customProviders.Count.ToString() + " были загружены на клиент."
                    + Environment.NewLine + "Пожалуйста, перезапустите программу.";

                System.Windows.MessageBox.Show(msg, "Кастомные провайдеры", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                Logs.AddMessageToLog("Кастомные провайдеры в количестве " + customProviders.Count.ToString() + " были загружены на клиент");
            }
            catch
            {
                Logs.AddToProgrammerLog("GetCustomProvider()");
            }
        }

        /// <summary>
        /// The fetched list is saved first, so Page_Loaded applies it on later starts, and is then
        /// applied to the running data layer at once.
        /// </summary>
        private void BanProvider_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WinClient.WebServices.WebServiceWrapper wrapper = new WinClient.WebServices.WebServiceWrapper();
                var bannedProvidersServiceId = wrapper.GetBanProviders();
                Core.BanProvidersManager.Save(bannedProvidersServiceId.ToList());
                UIDataLayerManager.UpdateDisableProviderList(bannedProvidersServiceId);
                string msg = "Запрещенные провайдеры в количестве "+ bannedProvidersServiceId.Length.ToString() + " были загружены на клиент";

                System.Windows.MessageBox.Show(msg, "Запрещенные провайдеры", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                Logs.AddMessageToLog(msg);
            }
            catch(Exception exc)
            {
                Logs.AddToExceptionLog(exc);
                System.Windows.MessageBox.Show("Ошибка при загрузке запрещенных провайдеров", "Запрещенные провайдеры",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Downloads bdpn.zip from the "BDPN" location through DownloadBdpn. A false result and an
        /// exception lead to different messages, and only the exception is logged.
        /// </summary>
        private void BdpnProvider_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Helpers.DownloadBdpn.DownloadBdpnFromFTP("BDPN", new List<string>() { "bdpn.zip" }))
                {
                    System.Windows.MessageBox.Show("Перенесенные номера успешно загружены", "Перенесенные номера");
                }
                else
                {
                    System.Windows.MessageBox.Show("Перенесенные номера загрузить не удалось", "Перенесенные номера");
                }
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog(exc);
                System.Windows.MessageBox.Show("Ошибка при загрузке перенесенных номеров", "Перенесенные номера",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }


        #endregion

        /// <summary>
        /// Closing the main window ends the whole application, including the side windows and the
        /// payment window.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove lets the custom header move the window. It has to run while the left button
            // is pressed, which this handler's event guarantees.
            this.DragMove();
        }

        private void MinimizeWindow_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Mirrors minimise and restore onto the open side windows. Deactivated is unhooked while
        /// this runs and hooked again at the end, so activating the side windows here does not
        /// reach Window_Deactivated and set doActivate.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            try
            {
                this.Deactivated -= new EventHandler(Window_Deactivated);

                // Only Minimized-to-Normal and Normal-to-Minimized are mirrored. Changes to or
                // from Maximized only update prevState.
                if (prevState == WindowState.Minimized && this.WindowState == WindowState.Normal)
                {
                    if (PaymentListWnd != null && PaymentListWnd.IsOpen)
                    {
                        PaymentListWnd.WindowState = WindowState.Normal;
                        PaymentListWnd.Activate();
                    }
                    if (TopProvidersWnd != null && TopProvidersWnd.IsOpen)
                    {
                        TopProvidersWnd.WindowState = WindowState.Normal;
                        TopProvidersWnd.Activate();
                    }
                }

                if (this.WindowState == WindowState.Minimized && prevState == WindowState.Normal)
                {
                    if (PaymentListWnd != null && PaymentListWnd.IsOpen)
                    {
                        PaymentListWnd.WindowState = WindowState.Minimized;
                    }
                    if (TopProvidersWnd != null && TopProvidersWnd.IsOpen)
                    {
                        TopProvidersWnd.WindowState = WindowState.Minimized;
                    }
                }
                // Stored for the next comparison, before Deactivated is hooked again.
                prevState = this.WindowState;
                this.Deactivated += new EventHandler(Window_Deactivated);
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("Window_StateChanged");
                Logs.AddToExceptionLog(exc);
            }
        }

        #region Быстрый поиск

        /// <summary>
        /// Clears the box on focus. This removes the placeholder text, and also any query typed
        /// earlier.
        /// </summary>
        private void searcProviderTb_GotFocus(object sender, RoutedEventArgs e)
        {
            searcProviderTb.Text = "";
        }

        private void searcProviderTb_LostFocus(object sender, RoutedEventArgs e)
        {
            // An empty box gets the placeholder back. TextChanged ignores the placeholder, so it
            // never starts a search.
            if (searcProviderTb.Text == "")
            {
                searcProviderTb.Text = "Поиск провайдера...";
            }
        }

        private void searcProviderTb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A search needs at least three characters. Text made only of digits keeps the tree
            // visible and searches nothing. The null checks in these branches cover the containers
            // before they are assigned.
            if (!String.IsNullOrEmpty(searcProviderTb.Text) && searcProviderTb.Text.Length > 2 && searcProviderTb.Text != "Поиск провайдера...")
            {
                if (StringHelper.IsOnlyDigits(searcProviderTb.Text))
                {
                    if (treeViewContainer != null && listViewContainer != null) {
                        treeViewContainer.Visibility = System.Windows.Visibility.Visible;
                        listViewContainer.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else {

                    // Search results drop providers marked OnlyWeb or OnlyWinClient. The
                    // XPlatProviders overrides in Page_Loaded set several items to OnlyWinClient,
                    // so those items never appear here.
                    var providers = UIDataLayerManager.GetProvidersByFilter(searcProviderTb.Text).Where(x => x.ProviderType != PaymentClientTypeProvider.OnlyWeb).Where(x => x.ProviderType != PaymentClientTypeProvider.OnlyWinClient).ToList();

                    // Костыли, фильтрующие дубли с именами и параметрами, различающимися лишь ID процессинга
                    List<pelranix.MenuItem> uniqueProviders = new List<pelranix.MenuItem>();
                    // Keeps the first provider for each VisualizationID and drops later ones,
                    // keeping the order; for example, IDs 7, 9, 7, 3 give 7, 9, 3. The inner scan
                    // makes this quadratic in the number of results.
                    foreach (pelranix.MenuItem p in providers){
                        bool isExists = false;

                        foreach (pelranix.MenuItem up in uniqueProviders){
                            if (up.VisualizationID == p.VisualizationID){
                                isExists = true;
                                break;
                            }
                        }

                        if (!isExists){
                            uniqueProviders.Add(p);
                        }
                    }
                    // /Костыли 

                    treeViewContainer.Visibility = System.Windows.Visibility.Collapsed;
                    // The list replaces the tree while results are shown. An empty result still
                    // shows the empty list.
                    listViewContainer.Visibility = System.Windows.Visibility.Visible;
                    prListBox.ItemsSource = uniqueProviders;
                }
            }
            else
            {
                // Short, empty or placeholder text brings the tree back.
                if (treeViewContainer != null && listViewContainer != null){
                    treeViewContainer.Visibility = System.Windows.Visibility.Visible;
                    listViewContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Opens the clicked search result the same way a tree click does, including the blocked
        /// check. It then resets the search view and moves focus to the tree. Errors are swallowed.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                var listboxitem = (sender as System.Windows.Controls.ListBoxItem);

                if (listboxitem != null)
                {
                    var provider = listboxitem.Content as ProviderItem;
                    if (provider != null)
                    {
                        if (provider.IsBlocked)
                        {
                            System.Windows.MessageBox.Show("Провайдер отключен");
                            return;
                        }
                        PaymentPage pg = PaymentWindowFactory.GetPage(provider, PageType.Pay, null);
                        ShowPaymentPage(pg, provider.Keyboard);
                        treeViewContainer.Visibility = System.Windows.Visibility.Visible;
                        listViewContainer.Visibility = System.Windows.Visibility.Collapsed;
                        // Clearing the text raises TextChanged, which takes its tree branch
                        // because the text is now empty.
                        searcProviderTb.Text = "";
                        Tree.Focus();
                    }
                }
            }
            catch { }
        }

        #endregion

        #region Импорт платежей
        /// <summary>
        /// Reads rows from an Excel file and asks for confirmation, showing the count and both the
        /// AmountFrom and AmountTo totals. It then adds one payment in Process status per row,
        /// using each row's own service ID.
        /// </summary>
        private void MenuItem_Click_UniversalPaymentsImport(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = "Файлы Excel(Провайдер/Номер/ПринятаяСумма)|*.xls;*.xlsx";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    List<ImportPayment> webcashPayments = WinClient.Helpers.ExcelReader.ReadAllUniversal(fileDialog.FileName);
                    if (webcashPayments.Count > 0)
                    {
                        // Picks the Russian plural form for the count: 1 uses the singular, 2 to 4
                        // the few-form, and any count of 5 or more the many-form.
                        string s = webcashPayments.Count.ToString() + " платежей";
                        if (webcashPayments.Count < 5)
                            s = webcashPayments.Count.ToString() + " платежа";
                        if (webcashPayments.Count == 1)
                            s = "1 платеж";
                        string msg = string.Format("Вы действительно хотите импортировать {0} на сумму {1} / {2} рублей?", s, webcashPayments.Sum(x => x.AmountFrom), webcashPayments.Sum(x => x.AmountTo));
                        if (MessageBox.Show(msg, "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            foreach (ImportPayment payment in webcashPayments)
                            {
                                // Increment runs before each payment, so each payment takes new
                                // Last_transaction and Last_receipt values from TerminalData.
                                TerminalData.Data.Increment();
                                PaymentDto p = new PaymentDto(TerminalData.Data.Last_transaction, payment.ServiceID, PersonData.Data.Login, payment.AccountNumber, payment.AmountFrom, payment.AmountTo,
                                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Process);
                                // Payments are added one at a time. A failure midway keeps the
                                // earlier ones, and the catch reports it as a file format error.
                                PaymentBase.AddPayment(p);
                            }
                            MessageBox.Show("Платежи успешно добавлены и в течение минуты будут проведены!");
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка при чтении из файла! Неверный формат.");
                    Logs.AddToExceptionLog(exc);
                }
            }
        }

        /// <summary>
        /// Mobile import. The service ID comes from NumberRecognizer applied to the account number,
        /// and numbers it cannot recognise get service ID "2". The prompt shows the AmountFrom
        /// total.
        /// </summary>
        private void MenuItem_Click_MobilePaymentsImport(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    List<ImportPayment> webcashPayments = WinClient.Helpers.ExcelReader.ReadAllMobile(fileDialog.FileName);
                    if (webcashPayments.Count > 0)
                    {
                        string msg = string.Format("Вы действительно хотите импортировать {0} платежей на сумму {1} рублей?", webcashPayments.Count, webcashPayments.Sum(x => x.AmountFrom));
                        if (MessageBox.Show(msg, "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            WinClient.Core.NumberRecognizer recognizer = new WinClient.Core.NumberRecognizer();
                            foreach (ImportPayment payment in webcashPayments)
                            {
                                TerminalData.Data.Increment();
                                string resultId;
                                if (!recognizer.RecognizeNumber(payment.AccountNumber, out resultId))
                                    resultId = "2";
                                PaymentDto p = new PaymentDto(TerminalData.Data.Last_transaction, resultId, PersonData.Data.Login, payment.AccountNumber, payment.AmountFrom, payment.AmountTo,
                                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Process);
                                PaymentBase.AddPayment(p);
                            }
                            MessageBox.Show("Платежи успешно добавлены и в течение минуты будут проведены!");
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка при чтении из файла! Неверный формат.");
                    Logs.AddToExceptionLog(exc);
                }
            }
        }

        /// <summary>
        /// Salary import. Each row keeps its own service ID, and the confirmation shows only the
        /// AmountTo total.
        /// </summary>
        private void MenuItem_Click_SalaryPaymentsImport(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            fileDialog.Filter = "Файлы Excel(телефон/карта/сумма)|*.xls;*.xlsx";
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    List<ImportPayment> payments = WinClient.Helpers.ExcelReader.ReadAllSalary(fileDialog.FileName);
                    if (payments.Count > 0)
                    {
                        string msg = string.Format("Вы действительно хотите импортировать платежи на сумму {1} рублей?", payments.Count, payments.Sum(x => x.AmountTo));
                        if (MessageBox.Show(msg, "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            foreach (ImportPayment payment in payments)
                            {
                                TerminalData.Data.Increment();
                                PaymentDto p = new PaymentDto(TerminalData.Data.Last_transaction, payment.ServiceID, PersonData.Data.Login, payment.AccountNumber, payment.AmountFrom, payment.AmountTo,
                                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Process);
                                PaymentBase.AddPayment(p);
                            }
                            MessageBox.Show("Платежи успешно добавлены и в течение минуты будут проведены!");
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка при чтении из файла! Неверный формат.");
                    Logs.AddToExceptionLog(exc);
                }
            }
        }

        /// <summary>
        /// Every row is sent to service "5000a", whatever it contains. The prompt shows the count
        /// and the AmountTo total.
        /// </summary>
        private void MenuItem_Click_6(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    List<ImportPayment> webcashPayments = WinClient.Helpers.ExcelReader.Read(fileDialog.FileName);
                    if (webcashPayments.Count > 0)
                    {
                        string msg = string.Format("Вы действительно хотите импортировать {0} платежей на сумму {1} рублей?", webcashPayments.Count, webcashPayments.Sum(x => x.AmountTo));
                        if (MessageBox.Show(msg, "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            foreach (ImportPayment payment in webcashPayments)
                            {
                                TerminalData.Data.Increment();
                                PaymentDto p = new PaymentDto(TerminalData.Data.Last_transaction, "5000a", PersonData.Data.Login, payment.AccountNumber, payment.AmountFrom, payment.AmountTo,
                                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Process);
                                PaymentBase.AddPayment(p);
                            }
                            MessageBox.Show("Платежи успешно добавлены и в течение минуты будут проведены!");
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Ошибка при чтении из файла! Неверный формат.");
                    Logs.AddToExceptionLog(exc);
                }
            }
        }

        /// <summary>
        /// Bank import. Every row goes to service "650", and the prompt shows the AmountFrom total.
        /// </summary>
        private void MenuItem_Click_7(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    List<ImportPayment> webcashPayments = WinClient.Helpers.ExcelReader.ReadAllBank(fileDialog.FileName);
                    if (webcashPayments.Count > 0)
                    {
                        string msg = string.Format("Вы действительно хотите импортировать {0} платежей на сумму {1} рублей?", webcashPayments.Count, webcashPayments.Sum(x => x.AmountFrom));
                        if (MessageBox.Show(msg, "Внимание!", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            foreach (ImportPayment payment in webcashPayments)
                            {
                                TerminalData.Data.Increment();
                                PaymentDto p = new PaymentDto(TerminalData.Data.Last_transaction, "650", PersonData.Data.Login, payment.AccountNumber, payment.AmountFrom, payment.AmountTo,
                                    TerminalData.Data.Last_receipt, DateTime.Now, PersonData.Data.Terminal_id, PaymentStatus.Process);
                                PaymentBase.AddPayment(p);
                            }
                            MessageBox.Show("Платежи успешно добавлены и в течение минуты будут проведены!");
                        }
                    }
                }
                catch(Exception exc)
                {
                    MessageBox.Show("Ошибка при чтении из файла! Неверный формат.");
                    Logs.AddToExceptionLog(exc);
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps each server service ID to its provider's VisualizationID, skips IDs with no
        /// provider, and then replaces the stored top list. A null or empty answer shows a bare
        /// error and leaves the stored list as it was. An open top-providers window is not
        /// refreshed here; it reloads when it is opened again.
        /// </summary>
        private void topProvidersMenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WinClient.WebServices.WebServiceWrapper wrapper = new WinClient.WebServices.WebServiceWrapper();
                var result = wrapper.GetServerTopProviders();

                if(result != null && result.Length != 0)
                {
                    List<long> visualIds = new List<long>();
                    foreach (var serviceId in result)
                    {
                        var provider = UIDataLayerManager.GetProviderByServiceId(serviceId);
                        if (provider != null)
                            visualIds.Add(provider.VisualizationID);
                    }
                    
                    {
                        var topProviderBase = TOPProviderBaseFactory.GetInstance();
                        // RemoveAll runs before AddRange, so the stored list becomes exactly the
                        // mapped IDs. It ends up empty if no service ID matched.
                        topProviderBase.RemoveAll();
                        topProviderBase.AddRange(visualIds.ToArray());
                    }
                }
                else
                {
                    MessageBox.Show("Ошибка!");
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Ошибка при загрузке и установке топ-провайдеров с сервера");
                Logs.AddToProgrammerLog("Ошибка при загрузке и установке топ-провайдеров с сервера");
                Logs.AddToExceptionLog(exc);
            }
        }

        /// <summary>
        /// Keeps the open side windows against this window's right edge: the payment list 180
        /// pixels below its top, and the top providers level with it. These match the offsets used
        /// when the windows are created.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (PaymentListWnd != null && PaymentListWnd.IsOpen)
            {
                this.PaymentListWnd.Top = this.Top + 180;
                this.PaymentListWnd.Left = Left + Width;
            }
            if (TopProvidersWnd != null && TopProvidersWnd.IsOpen)
            {
                this.TopProvidersWnd.Top = this.Top;
                this.TopProvidersWnd.Left = Left + Width;
            }
        }

        private void searcProviderTb_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Asks the web service for BDPN information about a number. It returns the service's
        /// success flag and puts the result in bdpnResultId only on success; otherwise bdpnResultId
        /// stays empty. The wait cursor is reset in finally, even when the call throws, which is
        /// logged and returns false.
        /// </summary>
        private bool CheckBdpn(string number, string userServiceId, out string bdpnResultId)
        {
            bdpnResultId = "";
            string result = String.Empty;
            bool checkResult = false;
            try
            {
                this.Cursor = Cursors.Wait;
                WinClient.WebServices.WebServiceWrapper wrapper = new WinClient.WebServices.WebServiceWrapper();
                checkResult = wrapper.GetBdpnInfo(number, userServiceId, out result);
                if (checkResult)
                {
                    bdpnResultId = result;
                }
            }
            catch (Exception exc)
            {
                Logs.AddToProgrammerLog("WebServiceWrapper.GetBdpnInfo - error");
                Logs.AddToExceptionLog("WebServiceWrapper.GetBdpnInfo", exc);
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
            return checkResult;
        }

        /// <summary>
        /// Records the time. The first activation after a deactivation also brings the side windows
        /// forward. Only null is checked here, not IsOpen.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            lastAction = DateTime.Now;

            if (doActivate)
            {
                if (PaymentListWnd != null)
                {
                    PaymentListWnd.Activate();
                }
                if (TopProvidersWnd != null)
                {
                    TopProvidersWnd.Activate();
                }
                doActivate = false;
            }
        }

        /// <summary>
        /// Arms the next activation to bring the side windows forward again. Window_StateChanged
        /// detaches this handler while it runs.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            doActivate = true;
        }
}
}

/*
 * Shows stored payments in a filterable grid and lets the operator act on them. The constructor
 * fills the type and status comboboxes, binds the grid to a CollectionViewSource over an
 * ObservableCollection of view models, runs Accept once and subscribes to the store's count-change
 * event. Accept is the single refresh path: FindPayments filters PaymentBase.Payments by account
 * text, provider, date range and status, and FillList merges the result into the existing rows by
 * transaction number and rewrites the totals line. Context menu handlers send, cancel, edit,
 * duplicate, reprint or inspect payments, with items enabled by selection count and status, and
 * Window_Closed drops the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using System.Threading;
using WinClient.DataLayer;
using WinClient.Core;
using WinClient.Helpers;
using ClientSettings = WinClient.Helpers.ClientSettings;
using WinClient.UI.Helpers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using pelranix;

namespace WinClient.UI
{
    /// <summary>
    /// Логика взаимодействия для PaymentListWindow.xaml
    /// </summary>
    public partial class PaymentListWindow
    {
        /// <summary>
        /// Shared payment store from the factory: read for filtering and lookups by transaction
        /// number, and written by PreparePayments and the duplicate handler.
        /// </summary>
        private IPaymentBase PaymentBase { get; set; }
        private readonly IUIDataLayerManager _dataLayerManager;
        /// <summary>
        /// Wraps ViewPayments; its View is the grid's DataContext, and FillList calls Refresh on it
        /// after each merge.
        /// </summary>
        private CollectionViewSource ViewSource;
        /// <summary>
        /// Rows are updated in place by FillList, so the same view model instances survive across
        /// Accept calls and only missing or new transactions are removed or added.
        /// </summary>
        private ObservableCollection<PaymentViewModel> ViewPayments;
        /// <summary>
        /// Set in paymentsGrid_Loaded; stays null if the grid's first visual child is not a
        /// Decorator holding a ScrollViewer, and AcceptBtn_Click then skips scrolling.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Cleared in Window_Closed; nothing in this class sets it to true.
        /// </summary>
        public bool IsOpen { get; set; }

        public PaymentListWindow(double top, double left)
        {
            InitializeComponent();
            // The ScrollViewer only exists once the grid's template is in the visual tree, so it
            // is looked up on Loaded rather than here.
            paymentsGrid.Loaded += paymentsGrid_Loaded;

            ViewSource = new CollectionViewSource();
            ViewPayments = new ObservableCollection<PaymentViewModel>();
            ViewSource.Source = ViewPayments;
            paymentsGrid.DataContext = ViewSource.View;
            
            PaymentBase = PaymentBaseFactory.GetInstance();

            _dataLayerManager = UIDataLayerManagerFactory.GetInstance();

            var serviceTypes = _dataLayerManager.GetRoot(Theme.Client)
                .Select(p => new ComboboxItem() { ID = p.VisualizationID, Value = p.Label })
                .OrderBy(r => r.Value).ToList();
            // ID -1 is the "all" entry: FindPayments and typesProviders_SelectionChanged both
            // treat -1 as no filter.
            serviceTypes.Insert(0, new ComboboxItem() { ID = -1, Value = "Все" });
            typesService.ItemsSource = serviceTypes;

            var statuses = PaymentHelper.AllStatuses.Select(s => new PaymentStatusViewModel { Status = s.Key, Name = s.Value }).OrderBy(s => s.Name).ToList();
            // Sentinel with State null and Status Unknown; FindPayments' status clause lets every
            // payment through when this entry is selected.
            statuses.Insert(0, new PaymentStatusViewModel { State = null, Status = PaymentStatus.Unknown, Name = "Все" });
            states.ItemsSource = statuses;
            
            Left = left;
            Top = top;
            // FindPayments reads selectedType.ID and members of the selected status directly, so
            // both comboboxes need a selected item by the time this first Accept runs.
            Accept();
            // Subscribed only after the first load; Window_Closed removes this handler.
            PaymentBase.OnPaymentCountChange += PaymentBase_OnPaymentCountChange;
        }

        void paymentsGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // Takes the first visual child of the grid's template, which is expected to be a
            // border wrapping the ScrollViewer.
            var border = VisualTreeHelper.GetChild(paymentsGrid, 0) as Decorator;

            if (border != null)
            {
                scrollViewer = border.Child as ScrollViewer;
            }
        }

        private void PaymentBase_OnPaymentCountChange(object sender, EventArgs e)
        {
            // Invoke runs Accept on the window's dispatcher thread and blocks the raising thread
            // until the refresh finishes, so the handler works whatever thread raises the event.
            Dispatcher.Invoke(new ThreadStart(() => Accept()));
        }
        
        /// <summary>
        /// Merges by TransactionNumber: for existing rows T1,T2 and payments T2,T3, T1 is removed,
        /// T2 is updated in place and T3 is appended, then the totals line is rebuilt from
        /// payments.
        /// </summary>
        private void FillList(IEnumerable<PaymentDto> payments)
        {
            // payments is enumerated again for every row and several times below; FindPayments
            // passes a List, so this stays stable.
            var deleteItems = ViewPayments.Where(vp => !payments.Any(p => p.TransactionNumber == vp.TransactionNumber)).ToList();

            foreach (var item in deleteItems)
            {
                ViewPayments.Remove(item);
            }

            // New rows are appended newest first, but kept rows stay where they were; ViewSource
            // has no sort descriptions set in this code.
            var orderdPayments = payments.OrderByDescending(x => x.ReceiptDateTime);

            foreach (var payment in orderdPayments)
            {
                var viewPayment = ViewPayments.FirstOrDefault(p => p.TransactionNumber == payment.TransactionNumber);

                if (viewPayment == null)
                {
                    viewPayment = new PaymentViewModel();
                    ViewPayments.Add(viewPayment);
                }

                // Builds the extra text: State "A" with result "B" and Additional "x" gives "A/B,
                // x"; no State gives just "x"; neither gives an empty string.
                string additional = string.Empty;
                if (payment.State != null)
                    additional = string.Format("{0}/{1}", payment.State.Name, payment.State.ResultCodeName);
                if (!string.IsNullOrEmpty(payment.Additional))
                {
                    if (string.IsNullOrEmpty(additional))
                        additional = payment.Additional;
                    else additional = additional + ", " + payment.Additional;
                }

                viewPayment.TransactionNumber = payment.TransactionNumber;
                // The display status is looked up from the status code through
                // PaymentHelper.AllStatuses, the same table the status filter is built from.
                viewPayment.Status = PaymentHelper.AllStatuses[payment.Status];
                viewPayment.ReceiptDateTime = payment.ReceiptDateTime;
                viewPayment.ReceiptNumber = payment.ReceiptNumber;
                // The stored account number is formatted per service before display; filtering in
                // FindPayments works on the raw AccountNumber.
                viewPayment.AccountNumber = TextHelper.FormatAccountNumber(payment.ServiceID, payment.AccountNumber);
                var provider = _dataLayerManager.GetProviderByServiceId(payment.ServiceID);
                // A service with no known provider shows an empty provider name instead of
                // failing.
                viewPayment.Provider = provider != null ? provider.Label : string.Empty;
                viewPayment.AmountFrom = payment.AmountFrom;
                viewPayment.AmountTo = payment.AmountTo;
                viewPayment.Additional = additional;
                // Payments without a State get code 0.
                viewPayment.StateCode = payment.State == null ? 0 : payment.State.Code;
                viewPayment.Comment = payment.Comment;

                // Keeps the DTO reference; the context menu and edit handlers read Payment.Status
                // and Payment.ServiceID from it.
                viewPayment.Payment = payment;
            }

            // Property changes on existing rows do not by themselves re-apply the view's sorting
            // or filtering, so the view is refreshed after the merge.
            ViewSource.View.Refresh();

            // Only payments whose State code is 1000 or 1001 are counted in the "Успешных" part of
            // the totals.
            var chargedPayments = payments.Where(p => p.State != null && (p.State.Code == 1000 || p.State.Code == 1001)).ToList();
            // With ru-RU and "#,##0.00", 1234.5 is shown as "1 234,50": grouped thousands and a
            // comma decimal separator.
            var ruCulture = new System.Globalization.CultureInfo("ru-RU");
            // Shows row count, sum of AmountFrom, sum of AmountTo and their difference, then the
            // same for the successful subset; for From 100/To 98 (code 1000) and From 50/To 50 (no
            // state) it gives "Строк:2 150,00 / 148,00 / 2,00" and "Успешных (1): 100,00 / 98,00 /
            // 2,00".
            totalInfo.Text = string.Format("Итого: Строк:{0}   {1} / {2} / {3}   Успешных ({4}):   {5} / {6} / {7}",
                payments.Count(),
                payments.Sum(p => p.AmountFrom).ToString("#,##0.00", ruCulture),
                payments.Sum(p => p.AmountTo).ToString("#,##0.00", ruCulture),
                (payments.Sum(p => p.AmountFrom) - payments.Sum(p => p.AmountTo)).ToString("#,##0.00", ruCulture),
                chargedPayments.Count,
                chargedPayments.Sum(p => p.AmountFrom).ToString("#,##0.00", ruCulture),
                chargedPayments.Sum(p => p.AmountTo).ToString("#,##0.00", ruCulture),
                (chargedPayments.Sum(p => p.AmountFrom) - chargedPayments.Sum(p => p.AmountTo)).ToString("#,##0.00", ruCulture));
        }

        /// <summary>
        /// Used by the constructor, the Accept button, the store event and PreparePayments, so
        /// every refresh goes through the same filter-and-merge path.
        /// </summary>
        private void Accept()
        {
            var payments = FindPayments();
            FillList(payments);
        }

        /// <summary>
        /// All filters are combined with AND; each one becomes a pass-through when its control is
        /// empty or set to the "all" entry.
        /// </summary>
        private List<PaymentDto> FindPayments()
        {
            ComboboxItem selectedType  = typesService.SelectedItem as ComboboxItem;
            ComboboxItem selectedProvider = providers.SelectedItem as ComboboxItem;

            // A specific provider wins over the service type; a type other than -1 with no
            // provider selected expands to all of that type's providers; otherwise the list stays
            // empty and the provider filter passes everything.
            List<ProviderItem> selectedProviders = new List<ProviderItem>();
            if (selectedProvider != null && selectedProvider.ID != -1)
                selectedProviders.Add((ProviderItem)_dataLayerManager.GetItemById(selectedProvider.ID));
            else if (selectedType.ID != -1)
                selectedProviders = _dataLayerManager.GetAllProviders(selectedType.ID, PaymentClientType.FilialTerminal).ToList();
            var selectedStatus = states.SelectedItem as PaymentStatusViewModel;

            // Account filtering is a case-sensitive substring match on the raw AccountNumber, so
            // "123" matches "4512399".
            var payments = PaymentBase.Payments.Where(p => 
                                       (string.IsNullOrEmpty(number.Text) || p.AccountNumber.Contains(number.Text)))
                                .Where(p => selectedProviders.Count == 0 ||
                                            selectedProviders.FirstOrDefault(pr => pr.Service_Id == p.ServiceID) != null)
                                .Where(p => p.ReceiptDateTime.Date >= fromDate.SelectedDate.Date
                                            && p.ReceiptDateTime.Date <= toDate.SelectedDate.Date)
                                .Where(p => (selectedStatus.State != null && p.State == selectedStatus.State) ||
                                             (selectedStatus.Status != PaymentStatus.Unknown && p.Status == selectedStatus.Status) ||
                                             (selectedStatus.State == null && selectedStatus.Status == PaymentStatus.Unknown));
            return payments.ToList();
        }

        /// <summary>
        /// Rebuilds the provider list for the chosen type; labels get " - group" appended unless
        /// the group is null or the root group, e.g. "Provider - Region".
        /// </summary>
        private void typesProviders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedType = typesService.SelectedItem as ComboboxItem;
            if (selectedType != null)
            {
                if (selectedType.ID != -1)
                {
                    var service = _dataLayerManager.GetAllProviders(selectedType.ID, PaymentClientType.FilialTerminal).ToList();
                    var _providers = service.Select(p => new ComboboxItem() { ID = p.VisualizationID, Value = p.Label + (p.Group!=null && !(p.Group is RootGroupItem) ? " - " + p.Group.Label : string.Empty) })
                        .OrderBy(p => p.Value).ToList();
                    _providers.Insert(0, new ComboboxItem() { ID = -1, Value = "Все" });
                    providers.ItemsSource = _providers;
                }
                else
                    providers.ItemsSource = null;
            }
        }

        /// <summary>
        /// Re-runs the filters and, when the ScrollViewer was found, jumps back to the first row.
        /// </summary>
        private void AcceptBtn_Click(object sender, RoutedEventArgs e)
        {
            Accept();
            if (scrollViewer != null)
                scrollViewer.ScrollToTop();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Unsubscribing keeps the store from calling Accept on this closed window and from
            // holding a reference to it.
            PaymentBase.OnPaymentCountChange -= PaymentBase_OnPaymentCountChange;
            IsOpen = false;
        }

        private void MenuItem_PaymentClick(object sender, RoutedEventArgs e)
        {
            PreparePayments(PaymentStatus.Process, "Вы действительно хотите отправить на проведение {0} платежей?");
        }

        /// <summary>
        /// Works in two passes: it counts selected payments that are InQueue or Waiting in the
        /// store, asks for confirmation with that count, then re-reads each payment and changes
        /// only those still InQueue or Waiting; with three selected, two InQueue and one in another
        /// status, the message shows 2 and only those two are updated.
        /// </summary>
        private void PreparePayments(PaymentStatus newStatus, string message)
        {
            if (paymentsGrid.SelectedItems != null)
            {
                List<PaymentViewModel> selectedPayments = new List<PaymentViewModel>();

                // SelectedItems is copied into a list first, because the Accept below can replace
                // the grid's items and selection.
                for (int i = 0; i < paymentsGrid.SelectedItems.Count; i++)
                {
                    var item = paymentsGrid.SelectedItems[i] as PaymentViewModel;
                    if (item != null)
                    {
                        selectedPayments.Add(item);
                    }
                }

                int count = 0;
                foreach (var item in selectedPayments)
                {
                    var payment = PaymentBase.Payments.FirstOrDefault(p => p.TransactionNumber == item.TransactionNumber);
                    if (payment != null)
                    {
                        if (payment.Status == PaymentStatus.InQueue || payment.Status == PaymentStatus.Waiting)
                            count++;
                    }
                }
                // When no selected payment qualifies the dialog is skipped and nothing happens.
                if (count != 0 && MessageBox.Show(string.Format(message, count), "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    bool isLocalWithUpdate = false;
                    foreach (var item in selectedPayments)
                    {
                        var payment = PaymentBase.Payments.FirstOrDefault(p => p.TransactionNumber == item.TransactionNumber);
                        if (payment != null)
                        {
                            if (payment.Status == PaymentStatus.InQueue || payment.Status == PaymentStatus.Waiting)
                            {
                                payment.Status = newStatus;
                                PaymentBase.Update(payment);
                                isLocalWithUpdate = true;
                            }
                        }
                    }
                    // Refresh only when at least one payment was written back through
                    // PaymentBase.Update.
                    if (isLocalWithUpdate)
                        Accept();
                    // The send scheduler is started on every confirmed action, including
                    // cancellations.
                    WinClient.Core.Schedulers.ServiceSendWorkerSheduler.Start();
                }
            }
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens the info window with the payment re-read from the store by transaction number, not
        /// the DTO cached on the view model.
        /// </summary>
        private void MenuItem_Click_3(object sender, RoutedEventArgs e)
        {
            if (!IsSingleSelection)
            {
                MessageBox.Show("Данное подменю доступно только в случае выделения одного платежа!", "Внимание!");
                return;
            }


            var selectedPayment = paymentsGrid.SelectedItem as PaymentViewModel;
            var dbPayment = PaymentBaseFactory.GetInstance().Payments.FirstOrDefault(x => x.TransactionNumber == selectedPayment.TransactionNumber);

            if (dbPayment != null)
            {
                PaymentInfoWindow paymentInfoWindow = new PaymentInfoWindow(dbPayment);
                paymentInfoWindow.PrepareView();
                paymentInfoWindow.ShowDialog();
            }
        }

        /// <summary>
        /// With SecretSettings.AltDuplicate set, a duplicate page is opened for the payment's
        /// provider; otherwise, after confirmation, a new payment is created directly from the
        /// stored one.
        /// </summary>
        private void MenuItem_Click_4(object sender, RoutedEventArgs e)
        {
            if (!IsSingleSelection)
            {
                MessageBox.Show("Данное подменю доступно только в случае выделения одного платежа!", "Внимание!");
                return;
            }

            var selectedPayment = paymentsGrid.SelectedItem as PaymentViewModel;
            var dbPayment = PaymentBaseFactory.GetInstance().Payments.FirstOrDefault(x => x.TransactionNumber == selectedPayment.TransactionNumber);

            if (SecretSettings.AltDuplicate)
            {
                if (dbPayment != null)
                {
                    var provider = _dataLayerManager.GetProviderByServiceId(selectedPayment.Payment.ServiceID);
                    var page = WinClient.Helpers.PaymentWindowFactory.GetPage(provider, PageType.Duplicate, selectedPayment.Payment);

                    if (page != null)
                    {
                        // BeginInvoke queues the window creation on the dispatcher, so this
                        // handler returns before the window is shown.
                        this.Dispatcher.BeginInvoke(new ThreadStart(() =>
                        {
                            var window = new UI.PaymentWindows.PaymentHostWindow(page);
                            page.HostWindow = window;
                            window.Show();
                        }));
                    }
                }
            }
            else
            {
                if (dbPayment != null && MessageBox.Show("Вы действительно хотите дублировать платеж?", "Предупреждение", MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Increment runs before Last_transaction and Last_receipt are read, so the
                    // copy is built with the values after the increment.
                    TerminalData.Data.Increment();
            	    // The copy takes service, account and both amounts from the original, and gets
            	    // the new transaction and receipt numbers, the current login and terminal, the
            	    // current time and Process status.
            	    var newPayment = new PaymentDto(TerminalData.Data.Last_transaction,
	                    dbPayment.ServiceID,
	                    PersonData.Data.Login,
	                    dbPayment.AccountNumber,
	                    dbPayment.AmountFrom,
	                    dbPayment.AmountTo,
	                    TerminalData.Data.Last_receipt,
	                    DateTime.Now,
                        PersonData.Data.Terminal_id,
	                    PaymentStatus.Process);
            	    PaymentBase.AddPayment(newPayment);
                }
            }
        }

        /// <summary>
        /// Reprints the receipt of one selected payment after confirmation, on a background thread.
        /// </summary>
        private void MenuItem_Click_5(object sender, RoutedEventArgs e)
        {
            if (!IsSingleSelection)
            {
                MessageBox.Show("Данное подменю доступно только в случае выделения одного платежа!", "Внимание!");
                return;
            }

            var selectedPayment = paymentsGrid.SelectedItem as PaymentViewModel;
            var dbPayment = PaymentBaseFactory.GetInstance().Payments.FirstOrDefault(x => x.TransactionNumber == selectedPayment.TransactionNumber);

            if (dbPayment != null && MessageBox.Show("Вы действительно хотите распечатать дубликат чека?", "Предупреждение", MessageBoxButton.YesNo,
                MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Action<PaymentDto> action = PrintCheckAsync;
                // Delegate BeginInvoke runs PrintCheckAsync on a thread-pool thread so printing
                // does not block the window; this form of call is supported on .NET Framework.
                action.BeginInvoke(dbPayment, null, null);
            }
        }

        /// <summary>
        /// Prints only if either the Windows or the thermal printer is enabled in client settings;
        /// any exception from settings or printing is swallowed.
        /// </summary>
        private void PrintCheckAsync(PaymentDto payment)
        {
            try
            {
                var clientSettings = new ClientSettings();
                if (clientSettings.IsEnableWinPrinter || clientSettings.IsEnableThermoPrinter)
                {
                    var printerWorker = new WinClient.Core.Workers.PrinterWorker() { Payment = payment };
                    printerWorker.Execute();
                }
            }
            catch
            {  }
        }

        private void MenuItem_CancelClick(object sender, RoutedEventArgs e)
        {
            PreparePayments(PaymentStatus.Canceled, "Вы действительно хотите отменить {0} платежей?");
        }

        /// <summary>
        /// Editing needs exactly one selected payment in InQueue status and a known provider;
        /// otherwise nothing happens.
        /// </summary>
        private void MenuItem_EditClick(object sender, RoutedEventArgs e)
        {
            if (paymentsGrid.SelectedItems == null || paymentsGrid.SelectedItems.Count != 1)
                return;
            var selectedPayment = paymentsGrid.SelectedItem as PaymentViewModel;
            if (selectedPayment != null && selectedPayment.Payment.Status == PaymentStatus.InQueue)
            {
                try
                {
                    var provider = _dataLayerManager.GetProviderByServiceId(selectedPayment.Payment.ServiceID);
                    if (provider != null)
                    {
                        var page = WinClient.Helpers.PaymentWindowFactory.GetPage(provider, PageType.Edit, selectedPayment.Payment);
                        if (page != null)
                        {
                            this.Dispatcher.BeginInvoke(new ThreadStart(() =>
                                {
                                    var window = new UI.PaymentWindows.PaymentHostWindow(page);
                                    page.HostWindow = window;
                                    window.Show();
                                    // Only the view model's displayed status is set to Edit; the
                                    // DTO keeps its status, so the next Accept shows the stored
                                    // status again.
                                    selectedPayment.Status = PaymentHelper.AllStatuses[PaymentStatus.Edit];
                                }));
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Opens the multiple-duplicate dialog for exactly one selected payment that is found in
        /// the store.
        /// </summary>
        private void MenuItem_DupliceteMultiple(object sender, RoutedEventArgs e)
        {
            if (paymentsGrid.SelectedItems == null || paymentsGrid.SelectedItems.Count != 1)
                return;

            var selectedPayment = paymentsGrid.SelectedItem as PaymentViewModel;
            var dbPayment = PaymentBaseFactory.GetInstance().Payments.FirstOrDefault(x => x.TransactionNumber == selectedPayment.TransactionNumber);

            if (dbPayment != null)
            {
                DuplicatePaymentWindow duplicateDialog = new DuplicatePaymentWindow(dbPayment);
                duplicateDialog.ShowDialog();
            }
        }

        /// <summary>
        /// True only for exactly one selected row; the info, duplicate and reprint handlers show a
        /// warning otherwise.
        /// </summary>
        private bool IsSingleSelection
        {
            get
            {
                if (paymentsGrid != null && paymentsGrid.SelectedItems != null && paymentsGrid.SelectedItems.Count == 1)
                    return true;
                return false;
            }
        }

        private void WindowHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CloseWindow_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The report uses the same filters as the grid and is generated before the save dialog
        /// opens; any failure is logged and reported with a message box.
        /// </summary>
        private void ExportXls(object sender, RoutedEventArgs e)
        {
            var payments = FindPayments();
            var reportGenerator = new WinClient.Core.Reports.ReportGenerator();
            try
            {
                var bytes = reportGenerator.GetReport(payments, fromDate.SelectedDate, toDate.SelectedDate);

                var saveDialog = new System.Windows.Forms.SaveFileDialog();
                saveDialog.Filter = "Книга Excel 97-2003 (*.xls)|*.xls";
                saveDialog.RestoreDirectory = true;
                // The name is "terminal_", the terminal id, then the from and to dates in the
                // current culture's short date format, ending in .xls.
                saveDialog.FileName = "terminal_" + PersonData.Data.Terminal_id + "_" + fromDate.SelectedDate.ToShortDateString() + "_" + toDate.SelectedDate.ToShortDateString() + ".xls";

                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The whole report is written in one call to the file opened from the dialog.
                    var stream = saveDialog.OpenFile() as System.IO.FileStream;
                    if (stream != null)
                    {
                        stream.Write(bytes, 0, bytes.Length);
                        stream.Close();
                    }
                }
            }
            catch (Exception exc)
            {
                pelranix.Logs.AddToExceptionLog("ExportXls()", exc);
                pelranix.Logs.AddToProgrammerLog("Не удалось выполнить экспорт");
                MessageBox.Show("Не удалось выполнить экспорт");
            }
        }

        /// <summary>
        /// With no selection every item is disabled; with one, info, both duplicates and reprint
        /// are enabled, send and cancel only for InQueue or Waiting, and edit only for InQueue;
        /// with several, only send and cancel, and only when every selected payment is InQueue or
        /// Waiting.
        /// </summary>
        private void ContextMenuOpened(object sender, RoutedEventArgs e)
        {
            if (paymentsGrid.SelectedItems == null || paymentsGrid.SelectedItems.Count == 0)
            {
                infoMunuItem.IsEnabled = false;
                duplicatePaymentMenuItem.IsEnabled = false;
                duplicatePaymentMultipleMenuItem.IsEnabled = false;
                duplicatePrintMenuItem.IsEnabled = false;
                cancelMenuItem.IsEnabled = false;
                paymentMenuItem.IsEnabled = false;
                editMunuItem.IsEnabled = false;
            }
            else
                if (paymentsGrid.SelectedItems.Count == 1)
                {
                    infoMunuItem.IsEnabled = true;
                    duplicatePaymentMenuItem.IsEnabled = true;
                    duplicatePaymentMultipleMenuItem.IsEnabled = true;
                    duplicatePrintMenuItem.IsEnabled = true;
                    var payment = paymentsGrid.SelectedItem as PaymentViewModel;
                    if (payment != null)
                    {
                        if (payment.Payment.Status == PaymentStatus.InQueue)
                        {
                            cancelMenuItem.IsEnabled = true;
                            paymentMenuItem.IsEnabled = true;
                            editMunuItem.IsEnabled = true;
                        }
                        else
                            if (payment.Payment.Status == PaymentStatus.Waiting)
                            {
                                cancelMenuItem.IsEnabled = true;
                                paymentMenuItem.IsEnabled = true;
                                editMunuItem.IsEnabled = false;
                            }
                            else
                            {
                                cancelMenuItem.IsEnabled = false;
                                paymentMenuItem.IsEnabled = false;
                                editMunuItem.IsEnabled = false;
                            }
                    }
                }
                else
                {
                    infoMunuItem.IsEnabled = false;
                    duplicatePaymentMenuItem.IsEnabled = false;
                    duplicatePaymentMultipleMenuItem.IsEnabled = false;
                    duplicatePrintMenuItem.IsEnabled = false;
                    editMunuItem.IsEnabled = false;
                    var selectedPayments = paymentsGrid.SelectedItems.OfType<PaymentViewModel>().ToList();
                    // This matches PreparePayments, which only changes InQueue or Waiting
                    // payments.
                    if (selectedPayments.All(p => p.Payment.Status == PaymentStatus.InQueue || p.Payment.Status == PaymentStatus.Waiting))
                    {
                        cancelMenuItem.IsEnabled = true;
                        paymentMenuItem.IsEnabled = true;
                    }
                    else
                    {
                        cancelMenuItem.IsEnabled = false;
                        paymentMenuItem.IsEnabled = false;
                    }
                }
        }

        /// <summary>
        /// The service menu follows the multi-selection rule: send and cancel are enabled only when
        /// something is selected and all of it is InQueue or Waiting.
        /// </summary>
        private void ServiceMenuItem_Opened(object sender, RoutedEventArgs e)
        {
            if (paymentsGrid.SelectedItems == null || paymentsGrid.SelectedItems.Count == 0)
            {
                paymentMenuItemService.IsEnabled = false;
                cancelMenuItemService.IsEnabled = false;
            }
            else
            {
                var selectedPayments = paymentsGrid.SelectedItems.OfType<PaymentViewModel>().ToList();
                if (selectedPayments.All(p => p.Payment.Status == PaymentStatus.InQueue || p.Payment.Status == PaymentStatus.Waiting))
                {
                    cancelMenuItemService.IsEnabled = true;
                    paymentMenuItemService.IsEnabled = true;
                }
                else
                {
                    cancelMenuItemService.IsEnabled = false;
                    paymentMenuItemService.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Summarises the selection with both amount sums, counting only rows still found in the
        /// store; sums use the current culture's currency format, and any exception leaves the text
        /// unchanged.
        /// </summary>
        private void paymentsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (paymentsGrid.SelectedItems != null && paymentsGrid.SelectedItems.Count != 0)
                {
                    List<PaymentViewModel> selectedPayments = new List<PaymentViewModel>();

                    for (int i = 0; i < paymentsGrid.SelectedItems.Count; i++)
                    {
                        var item = paymentsGrid.SelectedItems[i] as PaymentViewModel;
                        if (item != null)
                        {
                            selectedPayments.Add(item);
                        }
                    }
                    int count = 0;
                    decimal sumFrom = new decimal(0);
                    decimal sumTo = new decimal(0);
                    foreach (var item in selectedPayments)
                    {
                        var payment = PaymentBase.Payments.FirstOrDefault(p => p.TransactionNumber == item.TransactionNumber);
                        if (payment != null)
                        {
                            count++;
                            sumFrom += payment.AmountFrom;
                            sumTo += payment.AmountTo;
                        }
                    }
                    selectedInfo.Text = string.Format("Выбрано: {0} платежей на сумму {1} / {2}", count, sumFrom.ToString("c"), sumTo.ToString("c"));
                }
                else
                    selectedInfo.Text = string.Empty;
            }
            catch
            {}
        }

        /// <summary>
        /// Stays IntPtr.Zero until Window_Loaded stores the native window handle.
        /// </summary>
        IntPtr hWnd = IntPtr.Zero;
        public IntPtr Handle
        {
            get { return hWnd; }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hWnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }
    }
}

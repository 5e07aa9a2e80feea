/*
 * A WPF dialog for the fiscal printer settings held in ClientSettings: fiscal mode, Z-report
 * buffering, a scheduled Z-report hour, working on despite print trouble, and double cut. It also
 * runs X and Z reports and empties the printer's Z-report buffer directly. The checkbox handlers
 * only update local flags. ClientSettings is written only in btnOk_Click, after checks on the
 * buffer counter in ZReportBase and on the chosen hour; Cancel writes nothing. Report actions act
 * on the printer at once and are not undone by Cancel.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using devices;
using pelranix;


namespace windows
{
	/// <summary>
	/// Interaction logic for FiscalSettingWindow.xaml
	/// </summary>
	public partial class FiscalSettingWindow : Window
	{
		IFiscalPrinter fp = null;
		ClientSettings cs = null;
		/// <summary>
		/// Help text built once in Init and shown by fiscalInfo_Click; FillTitle uses its own local
		/// builder.
		/// </summary>
		StringBuilder sb;
		private int ScheduleTime=-1;
		private bool IsFiscalMode = false;
		private bool IsBufferMode = false;
		private bool IsWorkPrintTroubles = false;
		private bool IsSchedule = false;
		private bool useFiscalRules = false;

		public FiscalSettingWindow(IFiscalPrinter fiscal, ClientSettings settings)
		{
			InitializeComponent();
			fp = fiscal;
			cs = settings;
			Init();
		}

		private void Init()
		{
			FillTitle();
			IsBufferMode = cs.FiscalBuffer;
			chBuffer.IsChecked = IsBufferMode;
			// Fiscal mode shows as on only when both the device and the settings report fiscal;
			// below, the checkbox is locked when the device is not fiscal.
			IsFiscalMode = fp.IsFiscal && cs.IsFiscal;
			chFiscal.IsChecked = IsFiscalMode;
			IsSchedule = cs.ZReportSchedule;
			chSchedule.IsChecked = IsSchedule;
			IsWorkPrintTroubles = cs.IsWorkPrintTroubles;
			chIsWork.IsChecked = IsWorkPrintTroubles;
			chFiscal.IsEnabled = fp.IsFiscal;
			chUseDoubleCut.IsChecked = cs.UseDoubleCut;
			// SetEnabled at the end of Init sets this button again, from the fiscal mode flag.
			ZReportCleanButton.IsEnabled = cs.FiscalBuffer;
			useFiscalRules = cs.UseFiscalRules;

			// вывести информацию о часах снятия Z-Отчета
			cboHours.IsEnabled = IsSchedule;
			ScheduleTime = cs.ZReportTime;

			// заполнить часы снятия Z-отчета
			for (int idx = 0; idx <= 23; idx++)
			{
				cboHours.Items.Add(idx);
			}

			// установить текущее значение на окне
			if (ScheduleTime > 0)
			{
				cboHours.SelectedItem = ScheduleTime;
			}
			else
			{
				cboHours.SelectedIndex = -1;
			}
			SetEnabled(IsFiscalMode);
			sb = new StringBuilder();
			sb.AppendLine("Если флаг не установлен, то в случае отсутствия или замятия бумаги в принтере ФР");
			sb.AppendLine("терминал не сможет принимать платежи.");
			sb.AppendLine("Если флаг установлен, то в случае отсутствия или замятия бумаги в принтере ФР");
			sb.AppendLine("терминал будет принимать платежи, но без печати чека и без регистриции платежа в ФР");
		}

		/// <summary>
		/// Header text: the device info and fiscal state, plus, in buffer mode only, free buffer
		/// cells (shown as "?" when the device returns 0 or less) and the stored count of buffered
		/// reports.
		/// </summary>
		private void FillTitle()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(fp.Info);
			sb.AppendLine((fp.IsFiscal ? "; ККМ фискализирована" : "; ККМ нефискализирована"));
			if (cs.FiscalBuffer)
			{
				sb.Append(string.Format("Кол-во свободных ячеек в буфере Z-отчетов: {0}", (fp.ZBufferLength > 0 ? fp.ZBufferLength.ToString() : "?")));
				sb.AppendLine(string.Format("; Кол-во Z-отчетов в буфере: {0}", ZReportBase.ZReportInfo.ReportsInBuffer));
			}
			tbTitle.Text = sb.ToString();
		}

		/// <summary>
		/// Enables the fiscal controls as one group. The hour box and the payment fiscalization
		/// button depend on further flags, not only on the argument.
		/// </summary>
		private void SetEnabled(bool IsEnabled)
		{
			chBuffer.IsEnabled = chSchedule.IsEnabled = XReportButton.IsEnabled = ZReportButton.IsEnabled = ZReportCleanButton.IsEnabled
				= btnFiscalInfo.IsEnabled = chIsWork.IsEnabled = IsEnabled;
			cboHours.IsEnabled = IsSchedule && IsFiscalMode;
			PaymentFiscalizationSettingsButton.IsEnabled = IsEnabled && useFiscalRules;
		}

		/// <summary>
		/// Runs a manual Z report. On success it adds one to the stored buffer count (buffer mode
		/// only), saves ZReportBase and clears status 81 if it is set. Exceptions are swallowed, so
		/// a failure leaves the counter unchanged.
		/// </summary>
		private void ZReport()
		{
			try
			{
				Logs.AddMessageToLog("Начало снятия Z-отчета вручную");
				bool success = fp.ZReport();
				if (success)
				{
					Logs.AddMessageToLog("Z-отчет снят успешно");
					if (cs.FiscalBuffer)
					{
						ZReportBase.ZReportInfo.ReportsInBuffer++;
					}
					ZReportBase.Save();
					if (TerminalStatus.InStatus(81L))
					{
						TerminalStatus.ClearStatus(81L);
					}
				}
			}
			catch
			{
			}
		}

		private void ZReportButton_Click(object sender, RoutedEventArgs e)
		{
			string text = "Текущая смена будет закрыта, ";
			if (cs.FiscalBuffer)
			{
				text += "Z-отчет будет снят в буффер ККМ\r\nПродолжить?";
			}
			else
			{
				text += "Z-отчет будет распечатан\r\nПродолжить?";
			}
			if (MessageBox.Show(text, "фискальный регистратор", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
			{
				return;
			}
			try
			{
				this.Cursor = Cursors.Wait;
				ZReport();
				// The title shows buffer counts only in buffer mode, so it is refreshed only then.
				if (cs.FiscalBuffer)
				{
					FillTitle();
				}
			}
			catch
			{
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		private void XReportButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				this.Cursor = Cursors.Wait;
				fp.XReport();
			}
			catch (Exception ex)
			{
				Logs.AddToExceptionLog("Снятие X-отчета", ex);
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		private void ZReportCleanButton_Click(object sender, RoutedEventArgs e)
		{
			string text = "Буфер ККМ будет очищен. Все Z-отчеты из буфера будут распечатаны\r\nПродолжить?";
			if (MessageBox.Show(text, "фискальный регистратор", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
			{
				return;
			}
			try
			{
				this.Cursor = Cursors.Wait;
				Logs.AddMessageToLog("Очистка буффера ККМ");

				// Per the prompt above, turning buffering off makes the device print the buffered
				// reports. Buffering is switched back on afterwards whatever the result, and the
				// stored count is reset only when printing succeeded.
				bool success = fp.SetZReportBuffer(false);
				if (ZReportBase.ZReportInfo.ReportsInBuffer > 0)
				{
					Logs.AddMessageToLog("Печать Z-отчетов из буфера ККМ: " + (success ? "успешно" : "неуспешно"));
				}
				fp.SetZReportBuffer(true);
				if (success)
				{
					ZReportBase.ZReportInfo.ReportsInBuffer = 0;
					ZReportBase.Save();
					FillTitle();
				}
			}
			catch (Exception ex)
			{
				Logs.AddToExceptionLog("Очистка буффера Z-отчетов", ex);
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}

		private void chFiscal_Handle(object sender, RoutedEventArgs e)
		{
			IsFiscalMode = chFiscal.IsChecked.Value;
			SetEnabled(IsFiscalMode);
		}

		private void chSchedule_Handle(object sender, RoutedEventArgs e)
		{
			IsSchedule = chSchedule.IsChecked.Value;
			// Unlike SetEnabled, this enables the hour box without checking fiscal mode.
			cboHours.IsEnabled = IsSchedule;
		}
		private void chBuffer_Handle(object sender, RoutedEventArgs e)
		{
			IsBufferMode = chBuffer.IsChecked.Value;
		}

		private void chIsWork_Handle(object sender, RoutedEventArgs e)
		{
			IsWorkPrintTroubles = chIsWork.IsChecked.Value;
		}

		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			// Leaving fiscal mode is blocked while the stored counter shows buffered reports, so
			// they have to be printed first.
			if (!IsFiscalMode && ZReportBase.ZReportInfo.ReportsInBuffer > 0)
			{
				MessageBox.Show("Перед выходом из Фискального режима Вам необходимо очистить буфер Z-отчетов", "Фискальный регистратор", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			// In non-fiscal mode only the fiscal flag is saved; all other changes made in the
			// dialog are discarded.
			if (!IsFiscalMode)
			{
				cs.IsFiscal = IsFiscalMode;
				this.Close();
				return;
			}
			if ((!IsBufferMode) && (ZReportBase.ZReportInfo.ReportsInBuffer > 0))
			{
				MessageBox.Show("Перед снятием режима буферизации Вам необходимо очистить буфер Z-отчетов", "Фискальный регистратор", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			int hours = 0;
			object obj = this.cboHours.SelectedItem;
			if ((obj != null) && (obj is int))
			{
				hours = (int)obj;
			}
			// For example, scheduling on with nothing selected, or hour 0 selected, gives hours 0
			// and keeps the dialog open.
			if ((IsSchedule ) && (hours == 0))
			{
				MessageBox.Show("Необходимо указать время снятия Z-Отчетов", "Фискальный регистратор", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}
			
			cs.ZReportTime = hours;
			cs.IsFiscal = chFiscal.IsChecked.Value;
			// The device is switched first, and the setting is saved only when it reports success;
			// on failure or exception cs.FiscalBuffer keeps its old value.
			if (IsBufferMode != cs.FiscalBuffer)
			{
				try
				{
					if (fp.SetZReportBuffer(IsBufferMode))
					{
						cs.FiscalBuffer = IsBufferMode;
					}
				}
				catch {}
			}
			// Keeps the printer object in step with the stored setting, whether or not the switch
			// above succeeded.
			fp.UseZReportBuffer = cs.FiscalBuffer;
			if (IsSchedule != cs.ZReportSchedule)
			{
				cs.ZReportSchedule = IsSchedule;
			}
			cs.IsWorkPrintTroubles = chIsWork.IsChecked.Value;
			if (chUseDoubleCut.IsChecked != null)
			{
				cs.UseDoubleCut = chUseDoubleCut.IsChecked.Value;
			}
			else
			{
				cs.UseDoubleCut = false;
			}
			// When work despite print trouble is enabled, statuses 80, 81 and 82 are cleared if
			// they are set, so that they no longer hold the terminal.
			if (cs.IsWorkPrintTroubles)
			{
				if (TerminalStatus.InStatus(80L))
				{
					TerminalStatus.ClearStatus(80L);
				}
				if (TerminalStatus.InStatus(81L))
				{
					TerminalStatus.ClearStatus(81L);
				}
				if (TerminalStatus.InStatus(82L))
				{
					TerminalStatus.ClearStatus(82L);
				}
			}
			this.Close();
			
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void fiscalInfo_Click(object sender, RoutedEventArgs e)
		{
			MessageBox.Show(sb.ToString(), "Фискальный регистратор", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		private void PaymentFiscalizationSettingsButton_Click(object sender, RoutedEventArgs e)
		{
			// Opened modally, so this dialog waits until that window closes.
			RealFiscalizationSettingsWindow window = new RealFiscalizationSettingsWindow();
			window.ShowDialog();
		}
	}
}

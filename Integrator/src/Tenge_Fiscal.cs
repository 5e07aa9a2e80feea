/*
 * Tenge fiscal payment page. DownloadComplete records the payment, disables the validator and the
 * coin acceptor, and starts FiscalThread. That thread sends the stored fiscal record for the last
 * transaction to the web service and prints the returned bill. Page.StopWait is then called with
 * the bill text, which is empty if nothing was printed. Next opens the e-mail page with the page's
 * CheckText, and Menu returns to the Tenge main page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;

using ClientServer.KzFiscalization.DTO;
using pelranix;
using UI;

namespace Integrator
{
	public class Tenge_Fiscal : BasePaymentAcceptPageType<Pages.Tenge.Fiscal>
	{
		public Thread FiscalThread { get; set; }

		public Tenge_Fiscal(App app) : base(app)
		{
		}

		public override void Handle()
		{
			Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application);
		}

		#region Overrides of BasePaymentAcceptPageType

		public override void Inicialize()
		{
			base.Inicialize();

			if (Page is Pages.ISupportVisualizePage supportVisualizePage && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
				supportVisualizePage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);

			if (Page is Pages.ITimerVisualizePage)
				Application.tengeTimeHelper.CurrentPage = Page;
		}

		public override bool MayBeRefresh => Application.CurrentPaymentSum == 0;

		public override void DownloadComplete()
		{
			try
			{
				// The payment is recorded before the fiscal request, and any exception here is
				// logged so the acceptors are still shut off and fiscalization still starts.
				Application.Payment_Accept(out decimal _, out decimal _, out string _, out string _);
			}
			catch (Exception ex)
			{
				pelranix.Logs.AddToExceptionLog("tenge_fiscal", ex);
			}

			Application.DesactivateValidator();
			Application.DesactivateCoinAcceptor();
			// FiscalPayment runs on this worker thread, so the network call and the printing
			// happen outside the caller of DownloadComplete.
			FiscalThread = new Thread(() => { FiscalPayment(); });
			FiscalThread.Start();
		}

		private void FiscalPayment()
		{
			string check = string.Empty;

			try
			{
				// The record is matched on TerminalData.Data.Last_transaction. First throws when
				// nothing matches, and the catch logs that exception.
				var op = pelranix.KZFiscalization.FiscalBase.Fiscals.First(f => f.TransactionNumber == TerminalData.Data.Last_transaction);

				if (op != null)
				{
					var fiscaloption = Application.WebService.FiscalKzOperation(op);

					// The bill is printed only when the response exists, its code is "0" and none
					// of the three lock statuses is set. The printout is the bill content, a
					// newline, then the QR code text, and the stored record is deleted afterwards.
					// In every other case check stays empty.
					if (fiscaloption != null && fiscaloption.processingDetails.code == "0"
						&& !TerminalStatus.InStatus((long)TerminalStatusList.RejectedCoin_Validator1_Lock)
						&& !TerminalStatus.InStatus((long)TerminalStatusList.CashBox_CoinAcceptor_Lock)
						&& !TerminalStatus.InStatus((long)TerminalStatusList.RejectedBanknotes_Lock))
					{
						check = fiscaloption.bill.billContent;
						Application.AsyncPrint(fiscaloption.bill.billContent + Environment.NewLine + fiscaloption.bill.ofdQrCode);
						pelranix.KZFiscalization.FiscalBase.Delete_Fiscal(TerminalData.Data.Last_transaction);
					}
				}
			}
			catch (Exception ex)
			{
				pelranix.Logs.AddToExceptionLog("tenge_fiscal", ex);
			}
			finally
			{
				// StopWait runs in finally on the worker thread, so it is called on success, on
				// rejection and after an exception.
				Page.StopWait(check);
			}
		}

		public override int TimeOnPage => 180;

		#endregion

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// Any exception during navigation is swallowed and the page stays.
			try
			{
				if (obj is VELRELINNavigationButton)
				{
					if (obj is VELRELINNavigationButton_Menu)
					{
						Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application);
					}
					else if (obj is VELRELINNavigationButton_Next)
					{
						Application.CurrentPageType = new Tenge_CheckToEmail(Application, Page.CheckText);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}
}

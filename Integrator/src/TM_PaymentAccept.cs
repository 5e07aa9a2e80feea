/*
 * TM payment-accept page. DownloadComplete records the payment through Application.Payment_Accept,
 * keeps the account number, both amounts and the service name in fields, and disables the
 * validator. Yes prints a receipt built from those fields and the agent details, then returns to
 * the TM index. No returns without printing. The receipt builder and print call used depend on
 * service_name and on the type of the main-form printer.
 */
using System;

using Pages.TM;

using pelranix;
using UI;

using Integrator.States.TM.Factories;

namespace Integrator
{
	/// <summary>
	/// Payment screen that prints an OBMENO or TMCELL receipt when the customer asks for one, then
	/// returns to the index page.
	/// </summary>
	public class TM_PaymentAccept : BasePaymentAcceptPageType<PaymentAccept>
	{
		/// <summary>
		/// These values are set in DownloadComplete and read when printing, so pressing Yes before
		/// the download completes prints the language defaults: null and zero.
		/// </summary>
		private string AccountNumber { get; set; }

		private decimal AmountFrom { get; set; }

		private decimal AmountTo { get; set; }

		private string service_name;

		public TM_PaymentAccept(App app) : base(app)
		{
			this.Page.onClickYesButton += new Action(this.Page_onClickYesButton);
			this.Page.onClickNoButton += new Action(this.Page_onClickNoButton);
		}

		public void Page_onClickNoButton()
		{
			this.Application.CurrentPageType = Integrator.States.TM.Factories.TM_IndexFactory.GetInstance(this.Application);
		}

		public void Page_onClickYesButton()
		{
			// With no main-form printer nothing is printed, but the page still returns to the
			// index.
			bool flag = this.Application.PrinterForMainForm != null;
			if (flag)
			{
				// One specific service name selects the GetTMMTSCheck text receipt. Every other
				// value, including null, takes the branch below.
				bool flag2 = this.service_name == "МТС";
				if (flag2)
				{
					string getTMMTSCheck = ChecksAndText.GetTMMTSCheck(Pages.GlobalApp.Language, this.Application.AgentDetailsDictionary["Performer"],
						this.Application.AgentDetailsDictionary["Performer_TYN"], "", this.Application.AgentDetailsDictionary["Address"], pelranix.TerminalData.Data.Last_receipt, pelranix.PersonData.Data.Terminal_id, this.AccountNumber, this.AmountFrom, this.AmountTo, this.Application.AgentDetailsDictionary["AddCheckText"],
						this.Application.AgentDetailsDictionary["SupportPhone"]);
					this.Application.AsyncPrint(getTMMTSCheck);
				}
				else
				{
					var vkp80 = Application.PrinterForMainForm as devices.CustomVKP80_TM;
					// A null or empty service name is replaced by a fixed default before the
					// receipt is built, and the field keeps that value afterwards.
					if (String.IsNullOrEmpty(service_name))
						service_name = "TMCELL";
					// When the printer is the custom TM device type, the receipt goes through
					// AsyncPrint_TM as separate header, footer and details parts. Any other
					// printer gets one string through AsyncPrint.
					if (vkp80 != null)
					{
						var details = pelranix.ChecksAndText.GetTMCheckDetails(Pages.GlobalApp.Language, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"], "", Application.AgentDetailsDictionary["Address"], pelranix.TerminalData.Data.Last_receipt, pelranix.PersonData.Data.Terminal_id, AccountNumber, AmountFrom, AmountTo, Application.AgentDetailsDictionary["AddCheckText"],
						Application.AgentDetailsDictionary["SupportPhone"], service_name);
						Application.AsyncPrint_TM(details.Header1, details.Header2, details.Footer, details.Details);
					}
					else
					{
						string getTmcellCheck = ChecksAndText.GetTMCheck(Pages.GlobalApp.Language, Application.AgentDetailsDictionary["Performer"], Application.AgentDetailsDictionary["Performer_TYN"], "",
							Application.AgentDetailsDictionary["Address"], TerminalData.Data.Last_receipt, PersonData.Data.Terminal_id, AccountNumber, AmountFrom, AmountTo,
							Application.AgentDetailsDictionary["AddCheckText"], Application.AgentDetailsDictionary["SupportPhone"], service_name);
						Application.AsyncPrint(getTmcellCheck);
					}
				}
			}
			Application.CurrentPageType = Integrator.States.TM.Factories.TM_IndexFactory.GetInstance(Application);
		}

		public override void Handle()
		{
			Application.CurrentPageType = Integrator.States.TM.Factories.TM_IndexFactory.GetInstance(Application);
		}

		public override void Inicialize()
		{
			base.Inicialize();
		}

		/// <summary>
		/// MayBeRefresh is true only while Application.CurrentPaymentSum is zero.
		/// </summary>
		public override bool MayBeRefresh => Application.CurrentPaymentSum == 0;
		public override int TimeOnPage => 20;

		public override void DownloadComplete()
		{
			decimal amountfrom;
			decimal amountto;
			string accountNumber;
			Application.Payment_Accept(out amountfrom, out amountto, out accountNumber, out service_name);

			this.AccountNumber = accountNumber;
			this.AmountFrom = amountfrom;
			this.AmountTo = amountto;
			// AmountToSumm is set only when the page also implements Pages.IPaymentAcceptPage.
			if (this.Page is Pages.IPaymentAcceptPage)
			{
				this.Page.AmountToSumm = amountto;
			}

			Application.DesactivateValidator();
		}
	}
}

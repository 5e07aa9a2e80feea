/*
 * Shows the last confirmation for a GarmeBex payment and turns the confirmed data into a printed
 * receipt. DownloadComplete takes the account, entered sum, output sum and service name from
 * Application.Payment_Accept and stores them in fields. The Yes handler later reads those fields
 * to build the receipt, so DownloadComplete must run first for the receipt to carry real values. A
 * CustomVKP80_TM printer gets a receipt in parts, any other printer gets plain text, and with no
 * printer nothing is printed. Yes, No and Handle all replace the current page with the GarmeBex
 * index from its factory.
 */
using System;
using System.Windows.Controls;
using Integrator.States.GarmeBexTheme.Factories;
using Pages.GarmeBexTheme;

namespace Integrator
{
    /// <summary>
    /// Final acceptance screen for GarmeBex payments. Yes prints a receipt, and both answers return
    /// to the index.
    /// </summary>
    public class GarmeBex_PaymentAccept : BasePaymentAcceptPageType<PaymentAccept>
    {
        /// <summary>
        /// DownloadComplete fills this through Payment_Accept. The Yes handler swaps a null or
        /// empty value for a fixed default before printing.
        /// </summary>
        private string service_name;

        #region Accept Properties

        /// <summary>
        /// These three properties hold values copied in DownloadComplete and are read only when the
        /// receipt is built.
        /// </summary>
        private string AccountNumber { get; set; }
        private decimal AmountFrom { get; set; }
        private decimal AmountTo { get; set; }

        #endregion

        public GarmeBex_PaymentAccept(Integrator.App app) : base(app)
        {
            // Page is used right after the base constructor runs, so that constructor must already
            // have created it.
            Page.onClickYesButton += new Action(Page_onClickYesButton);
            Page.onClickNoButton += new Action(Page_onClickNoButton);
        }

        public void Page_onClickNoButton()
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        public void Page_onClickYesButton()
        {
            if (Application.PrinterForMainForm != null)
            {
                // The cast gives null for any printer that is not a CustomVKP80_TM, and null
                // selects the plain-text branch below.
                var ptmp = Application.PrinterForMainForm as devices.CustomVKP80_TM;
                if (String.IsNullOrEmpty(service_name))
                {
                    service_name = "TMCELL";
                }
                
                if (ptmp != null)
                {
                    // Both branches pass the same arguments, reading agent details from
                    // AgentDetailsDictionary by key. They differ only in getting back header,
                    // footer and detail parts versus a single text.
                    pelranix.TM_PaymentDetails _cheque =
                        pelranix.ChecksAndText.GetTMCheckDetails(Pages.GlobalApp.Language,
                                                               Application.AgentDetailsDictionary["Performer"],
                                                               Application.AgentDetailsDictionary["Performer_TYN"], "",
                                                               Application.AgentDetailsDictionary["Address"],
                                                               pelranix.TerminalData.Data.Last_receipt,
                                                               pelranix.PersonData.Data.Terminal_id, AccountNumber,
                                                                AmountFrom, AmountTo,
                                                               Application.AgentDetailsDictionary["AddCheckText"],
                                                               Application.AgentDetailsDictionary["SupportPhone"],
                                                               service_name);

                    Application.AsyncPrint_TM(_cheque.Header1, _cheque.Header2, _cheque.Footer, _cheque.Details);
                }
                else
                {
                    string _cheque = pelranix.ChecksAndText.GetTMCheck(Pages.GlobalApp.Language, Application.AgentDetailsDictionary["Performer"],
                        Application.AgentDetailsDictionary["Performer_TYN"], "", Application.AgentDetailsDictionary["Address"],
                        pelranix.TerminalData.Data.Last_receipt, pelranix.PersonData.Data.Terminal_id, AccountNumber,
                        AmountFrom, AmountTo, Application.AgentDetailsDictionary["AddCheckText"],
                        Application.AgentDetailsDictionary["SupportPhone"], service_name);

                    Application.AsyncPrint(_cheque);
                }
            }

            // This runs whether or not a printer is configured, so Yes always leaves the screen.
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        #region Overrides

        public override void Handle()
        { 
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }
        
        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override bool MayBeRefresh
        {
            get
            {
                // Refresh is allowed only while no payment sum is recorded. For example, a
                // CurrentPaymentSum of 0 allows it and 50 blocks it.
                return Application.CurrentPaymentSum == 0;
            }
        }

        public override int TimeOnPage
        {
            get { return 20; }
        }

        public override void DownloadComplete()
        {
            decimal enteredSumm;
            decimal outSumm;
            string account;

            // The last out argument writes straight into the service_name field and replaces any
            // earlier value.
            Application.Payment_Accept(out enteredSumm, out outSumm, out account, out service_name);

            AccountNumber = account;
            AmountFrom = enteredSumm;
            AmountTo = outSumm;

            // The fields above are filled even without a page; only the displayed output sum needs
            // one.
            if (Page != null)
                Page.AmountToSumm = outSumm;

            Application.DesactivateValidator();
        }

        #endregion
    }

}

/*
 * Phone page of the StoLoto banner flow. Control buttons lead to the offer page, to sum entry, or
 * back through Handle, and sum entry is refused with a message page while the terminal status is
 * fatal. Handle picks the VELRELIN or Regional index factory by the type of the index page stored
 * in SLGlobalValues. As an IAutoRefresh page it reports a time on page of 120 and allows refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pages.Banner.StoLoto;

namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_Phone : BasePageType<StoLoto_PhonePage>, IAutoRefresh
    {
        public StoLoto_Phone(App app)
            : base(app)
        {
            Page = new StoLoto_PhonePage();
            Page.onControlButtonClick += new Action<global::Pages.Banner.StoLoto.Helpers.SLControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(global::Pages.Banner.StoLoto.Helpers.SLControlButton obj)
        {
            if (obj == global::Pages.Banner.StoLoto.Helpers.SLControlButton.OfferLink)
            {
                Application.CurrentPageType = new StoLoto_Offer(Application);
            }
            if (obj == global::Pages.Banner.StoLoto.Helpers.SLControlButton.Menu)
            {
                string messageText;
                // A fatal terminal status shows a message page instead of sum entry. The return
                // keeps the sum-entry page from replacing that message.
                if (pelranix.TerminalStatus.IsFatal())
                {
                    messageText = "Извините," + Environment.NewLine + "терминал временно не принимает платежи. " + Environment.NewLine + "Попробуйте повторить операцию позднее.";
                    Application.CurrentPageType = new StoLoto_Message(Application, messageText);
                    return;
                }
                Application.CurrentPageType = new StoLoto_EnterSum(Application);
            }
            if (obj == global::Pages.Banner.StoLoto.Helpers.SLControlButton.BackToMenu)
            {
                Handle();
            }
        }

        /// <summary>
        /// Nothing is set up on entry; the page and its button handler are created in the
        /// constructor.
        /// </summary>
        public override void Inicialize()
        {

        }
        public int TimeOnPage
        {
            get
            {
                return 120;
            }
        }

        /// <summary>
        /// When the stored index page is null or matches none of the listed types, the current page
        /// stays unchanged.
        /// </summary>
        public void Handle()
        {
            if (global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index
                || global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main
                || global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }
            if (global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Index
                || global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Main 
                || global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Pages)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}

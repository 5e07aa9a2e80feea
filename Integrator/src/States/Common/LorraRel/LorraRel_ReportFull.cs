/*
 * Shows a report for the current LorraRel wallet user. Inicialize fills in the user's balance and
 * phone number. Each report-button click stores the chosen type and calls SendRequest, and
 * RequestToLorraRel then fetches rows of that type from the web service using the user's phone and
 * password. Back, Next, the center button and the 60-second timeout all reach Handle, which opens
 * the LorraRel home page.
 */
using System;
using ClientServer.LorraRel;
using Pages.CommonPages.LorraRel;


namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_ReportFull : BaseValnoRenRequestPageType<ReportFull>, IAutoRefresh
    {

        /// <summary>
        /// Written only by the report-button handler, so it holds 0 until the first click.
        /// </summary>
        public int ReportType
        {
            get;
            private set;
        }

        public LorraRel_ReportFull(App app)
            : base(app)
        {
            Page = new ReportFull();
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
            Page.onCenterButtonClick += Page_onCenterButtonClick;
            Page.onReportButtonClick += Page_onReportButtonClick;
        }

        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            Handle();
        }

        /// <summary>
        /// The type must be stored before the request, because RequestToLorraRel reads ReportType.
        /// </summary>
        void Page_onReportButtonClick(int reportType)
        {
            ReportType = reportType;
            SendRequest();
        }

        void Page_onCenterButtonClick()
        {
            Handle();
        }

        public override void Inicialize()
        {
            // The wallet info is set only when a page exists.
            if (Page != null) Page.SetWalletInfo(Application.CurrentLorraRelUser.Balance, Application.CurrentLorraRelUser.PhoneNumber);
        }

        public override void RequestToLorraRel()
        {
            string resultMsg = string.Empty;

            bool resultBool = false;

            ReportRow[] report = null;

            // Any exception in this block, including one caused by a missing current user, leaves
            // resultBool false and replaces the message with a connection-error text asking the
            // user to retry later.
            try
            {
                string lorraRelPhone = Application.CurrentLorraRelUser.PhoneNumber;
                string lorraRelPass = Application.CurrentLorraRelUser.Password;
                report = Application.WebService.GetReportLorraRel(lorraRelPhone, lorraRelPass, ReportType);

                resultBool = true;
            }

            catch
            {
                resultMsg = String.Format("Ошибка связи с процессинговым центром{0}Повоторите операцию позднее", Environment.NewLine);
            }
            // ShowResult always receives the flag and message; the rows are passed only after a
            // successful call.
            if (Page != null) Page.ShowResult(resultBool, resultMsg);
            if (resultBool && Page != null)
            {
                Page.SetReport(report);
            }

        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Home(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

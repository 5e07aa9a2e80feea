/*
 * Wraps the FairPlay error page as a page state that builds the page from the wrong-number flag
 * and account and subscribes to its control buttons. Next runs Handle to reach the main page, and
 * Help opens number entry.
 */
using System;
using Pages.Banner.FairPlay;
using System.Windows.Controls;
using Pages.Banner.FairPlay.Helpers;

namespace Integrator.States.Banner.FairPlay
{
    public class FairPaly_Error: BasePageType<Pages.Banner.FairPlay.ErrorPage>, IAutoRefresh
    {
        public FairPaly_Error(App app,bool isWrongNumber, string account = "") : base(app) {
            Page = new Pages.Banner.FairPlay.ErrorPage(isWrongNumber, account);
            Page.onControlButtonClick += new Action<FPControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(FPControlButton obj)
        {
            // Next and Help are checked separately, so any other button value does nothing.
            if (obj == FPControlButton.Next)
                Handle();
            if (obj == FPControlButton.Help)
                Application.CurrentPageType = new Tenge_EnterNumber(Application);
        }

        public override void Inicialize()
        {
          
        }




        public int TimeOnPage
        {
            // Seconds on page before the automatic refresh, read through IAutoRefresh.
            get { return 30; }
        }

        public void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }


        /// <summary>
        /// A constant reported through IAutoRefresh together with TimeOnPage, so nothing on this
        /// page changes it.
        /// </summary>
        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

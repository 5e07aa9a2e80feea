/*
 * Information page that shows a label and returns to the main page on Handle or on the Menu and
 * Back buttons. When the page supports it, it fills in the support phone from the agent details
 * and registers with the time helper if it shows a timer.
 */
using System;
using Pages;
using Pages.Tenge;
using pelranix;
using UI;
using ClientServer;

namespace Integrator
{
    public class Tenge_InformationPage : BaseInformationPageType<NotEnable>
    {
        public Tenge_InformationPage(App app, string label)
            : base(app, label)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
			if (Page is Pages.ISupportVisualizePage)
            {
                // The phone is set only when the key exists and its value is not null or empty, so
                // the indexer is never called for a missing key.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") &&
                    !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                {
					(Page as Pages.ISupportVisualizePage).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }
			if (Page is Pages.ITimerVisualizePage)
            {
                // Stores this page as the shared time helper's current page.
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    // Menu and Back both lead to the same main page.
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
                if (obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
            }
        }
    }
}

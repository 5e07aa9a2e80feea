/*
 * Configures the Tenge variant of the mobile provider choice by overriding the base handler's page
 * properties. Each property builds a new page on every read, and EnterNumber returns null.
 * Inicialize decorates the page through optional interfaces after the base setup. Handle and the
 * Menu navigation button both return to the Tenge main screen through Tenge_MainFactory.
 */
using System;
using Pages;
using Pages.Tenge;
using UI;
using ClientServer;
using pelranix;

namespace Integrator
{
    public class Tenge_HandleMobileProviderChoise : BaseHandleMobileProviderChoise<
        Pages.Tenge.Pages>
    {
        public Tenge_HandleMobileProviderChoise(App app)
			: base(app)
        {
        }

        /// <summary>
        /// The group header, support phone and timer registration apply only when the page
        /// implements the matching interface.
        /// </summary>
        public override void Inicialize()
        {
            // The base initialization runs before the interface checks below.
            base.Inicialize();
            if (Page is IGroupHeaderVisualizePage)
            {
                (Page as IGroupHeaderVisualizePage).SetGroupHeader(Application.UIDataLayerManager.GetMobile());
            }
            if (Page is ISupportVisualizePage)
            {
                // ContainsKey is tested before the indexer, so a missing SupportPhone key is
                // skipped instead of throwing KeyNotFoundException.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") &&
                    !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                {
                    (Page as ISupportVisualizePage).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }
		    if (Page is ITimerVisualizePage)
            {
		        // The page is stored on the application-wide tengeTimeHelper rather than on this
		        // handler.
		        Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        protected override IBasePageType Pages
        {
            get { return new Tenge_Pages(Application); }
        }
        
        /// <summary>
        /// This flow has no plain number-entry page, so it returns null.
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            get { return null;}
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Tenge_MobileEnterNumber(Application); }
        }

        /// <summary>
        /// Builds a Tenge information page that shows the given label.
        /// </summary>
        protected override IBasePageType NotEnable(string label)
        {
            return new Tenge_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Only the Menu button is handled; other navigation buttons are ignored.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
            }
        }

        protected override IBasePageType Pages2
        {
            get { return new Tenge_Pages2(Application); }
        }


        protected override IBasePageType Validate
        {
            get { return new Tenge_Validate(Application); }
        }
    }
}

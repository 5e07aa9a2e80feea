/*
 * Tenge-theme list page on top of BasePages2PageType, whose overrides supply the Tenge screens the
 * base navigates to. After the base runs, Inicialize shows the support phone from the agent
 * details when the page can display it, and hands the page to the Tenge timer helper. Both the
 * Menu button and timeout go to a Tenge main page requested with true.
 */
using System;
using Pages.Tenge;
using Pages;
using UI;
using Integrator.States;

namespace Integrator
{
    public class Tenge_Pages2 : BasePages2PageType<Pages.Tenge.Pages>
    {
        public Tenge_Pages2(App app)
            : base(app)
        {            
        }

        public override void Inicialize()
        {
            // The base initialization runs first, and the page-specific setup follows it.
            base.Inicialize();
            ISupportVisualizePage callPage = Page as ISupportVisualizePage;
            // The phone is shown only if the page supports it and the key exists with a non-empty
            // value; checking ContainsKey first avoids a KeyNotFoundException from the indexer.
            if (callPage != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                callPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                // Registered only when the page implements ITimerVisualizePage, and stored as a
                // WPF Page.
                Application.tengeTimeHelper.CurrentPage = Page as System.Windows.Controls.Page;
            }
            
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {           
            // Only the VELRELIN Menu button is handled; other navigation buttons do nothing.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
            }
        }

        /// <summary>
        /// Both Pages and Pages2 return a new Tenge_Pages2, so every list level uses this same
        /// screen class.
        /// </summary>
        protected override IBasePageType Pages
        {
            get { return new Tenge_Pages2(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return new Tenge_Pages2(Application); }
        }

        /// <summary>
        /// EnterNumber and MobileEnterNumber both lead to Tenge_MobileEnterNumber.
        /// </summary>
        protected override IBasePageType EnterNumber
        {
            get { return new Tenge_MobileEnterNumber(Application); }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Tenge_MobileEnterNumber(Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            // Unavailable items are reported through a Tenge information page carrying the given
            // label.
            return new Tenge_InformationPage(Application, label);
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Validate
        {
            get { return new Tenge_Validate(Application); }
        }
    }	
}

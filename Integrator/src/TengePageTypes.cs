/*
 * Tenge-theme screens: a provider list page and a clinic authorization page. Both fill optional
 * page features in Inicialize by testing which interfaces the page implements. They set the
 * support phone from the agent details and register the page with the shared Tenge time helper.
 * Tenge_Pages names the target pages for the base list logic. Tenge_AuthorizationClinic rebuilds
 * the previous entry page on Back, and on Next appends the doctor code to the account before
 * choosing a sum page with or without commission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pages;
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
    public class Tenge_Pages : BasePagesPageType<Pages.Tenge.Pages>
    {
        public Tenge_Pages(App app) : base(app) { }

        /// <summary>
        /// The base step runs first, then the optional features are applied.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();

            // Pages without the group-header interface skip this step.
            IGroupHeaderVisualizePage groupHeaderPage = Page as IGroupHeaderVisualizePage;
            if (groupHeaderPage != null)
            {
                groupHeaderPage.SetGroupHeader(Application.LastItem);
            }

            ISupportVisualizePage supportPage = Page as ISupportVisualizePage;
            if (supportPage != null)
            {
                // AgentDetailsDictionary is cast to Dictionary<string, string>, so another type
                // throws InvalidCastException and a null value throws at ContainsKey. The phone is
                // set only when the key exists and its value is not empty.
                Dictionary<string, string> agentDetails = (Dictionary<string, string>)Application.AgentDetailsDictionary;
                if (agentDetails.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(agentDetails["SupportPhone"]))
                {
                    supportPage.SetCallCenterPhone(agentDetails["SupportPhone"]);
                }
            }

            // The helper receives this page as CurrentPage. Pages without the timer interface
            // leave the helper's previous page untouched.
            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        /// <summary>
        /// Handle goes through the main-page factory.
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        protected override IBasePageType Pages
        {
            get { return new Tenge_Pages(Application); }
        }

        protected override IBasePageType EnterNumber
        {
            get { return Tenge_EnterNumberFactory.getPage(Application.LastItem, Application); }
        }

        protected override IBasePageType NotEnable(string label)
        {
            return new Tenge_InformationPage(Application, label);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Menu builds Tenge_Main directly instead of using the factory that Handle uses.
            if (obj is VELRELINNavigationButton && obj is VELRELINNavigationButton_Menu)
            {
                Application.CurrentPageType = new Tenge_Main(Application);
            }
        }

        protected override IBasePageType MobileEnterNumber
        {
            get { return new Tenge_MobileEnterNumber(Application); }
        }

        protected override IBasePageType Pages2
        {
            get { return null; }
        }

        protected override IBasePageType Validate
        {
            get { return null; }
        }
    }

    public class Tenge_AuthorizationClinic : BaseAuthorizationPageType<Pages.Tenge.AuthorizationClinic>
    {
        public Tenge_AuthorizationClinic(App app) : base(app) { }

        /// <summary>
        /// Same support-phone and timer setup as on the provider list page, run after the base
        /// step.
        /// </summary>
        public override void Inicialize()
        {
            base.Inicialize();

            ISupportVisualizePage supportPage = Page as ISupportVisualizePage;
            if (supportPage != null)
            {
                Dictionary<string, string> agentDetails = (Dictionary<string, string>)Application.AgentDetailsDictionary;
                if (agentDetails.ContainsKey("SupportPhone") && !string.IsNullOrEmpty(agentDetails["SupportPhone"]))
                {
                    supportPage.SetCallCenterPhone(agentDetails["SupportPhone"]);
                }
            }

            ITimerVisualizePage timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
            {
                Application.tengeTimeHelper.CurrentPage = Page;
            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
                else if (obj is VELRELINNavigationButton_Back)
                {
                    // The CustomKeyBoard2 test comes first, so for such providers the factory wins
                    // over the previous page type. If no test matches, Back leaves the current
                    // page.
                    if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.CustomKeyBoard2)
                    {
                        Application.CurrentPageType = Tenge_EnterNumberFactory.getPage(Application.LastItem, Application);
                    }
                    else if (Application.PreviewPageType is Tenge_AdvancedEnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_AdvancedEnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is Tenge_EnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_EnterNumber(Application);
                    }
                    else if (Application.PreviewPageType is Tenge_MobileEnterNumber)
                    {
                        Application.CurrentPageType = new Tenge_MobileEnterNumber(Application);
                    }
                }
                else if (obj is VELRELINNavigationButton_Next)
                {
                    // A fatal terminal status returns to the main page before any provider lookup.
                    if (TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                        return;
                    }

                    ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
                    // The doctor code is appended with no separator, and before the availability
                    // check, so it stays even when the provider is unavailable: account "123" with
                    // code "45" becomes "12345".
                    Application.CurrentAccountNumber += Page.doctorCode;

                    if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
                    {
                        // Service ids listed by NoCommissionKZProvider get the no-commission sum
                        // page, and all others get the regular one.
                        if (NoCommissionKZProvider.GetProviders().Contains(provider.Service_Id))
                        {
                            Application.CurrentPageType = new Tenge_EnterSummNoCommission(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Tenge_EnterSumm(Application);
                        }
                    }
                    else
                    {
                        Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
                    }
                }
            }
        }
    }
}

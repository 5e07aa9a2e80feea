/*
 * Holds two page states for the Tenge theme: a generic account-number entry that routes Next by
 * service id and authorization flag, and a receipt-duplicate page. Both return to the Tenge main
 * page from Tenge_MainFactory on timeout, Menu or Back. After base initialisation, both fill in
 * the call-center phone from AgentDetailsDictionary and register timer pages with tengeTimeHelper,
 * so they share the same setup order.
 */
using System;
using devices;
using pelranix;
using Pages;

namespace Integrator
{
    /// <summary>
    /// Generic over the page type T, which must be a WPF Page that implements IEnterNumberPage and
    /// has a parameterless constructor, so the same routing serves any Tenge enter-number page.
    /// </summary>
    public class Tenge_IndividualEnterNumber<T> : BaseEnterNumberPageType<T> where T : global::System.Windows.Controls.Page, IEnterNumberPage, new()
    {
        public Tenge_IndividualEnterNumber(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            var supportPage = Page as ISupportVisualizePage;
            // The support phone is set only when the key exists and its value is non-empty; a page
            // without ISupportVisualizePage is skipped.
            if (supportPage != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                supportPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);

            var timerPage = Page as ITimerVisualizePage;
            // Only pages that implement ITimerVisualizePage are handed to tengeTimeHelper, cast to
            // a WPF Page.
            if (timerPage != null)
                Application.tengeTimeHelper.CurrentPage = Page as global::System.Windows.Controls.Page;
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
                else if (obj is UI.VELRELINNavigationButton_Next)
                {
                    // Service ids c17 and c18 are tested before NeedAuthorization, so they always
                    // get Tenge_AuthorizationClinic, even when the item needs no authorization.
                    // For example, id 728 with NeedAuthorization true goes to
                    // Tenge_AuthorizationStepnogorskERC, but 728 with it false goes to
                    // Tenge_Validate.
                    if (Application.LastItem.Service_Id == "c17" || Application.LastItem.Service_Id == "c18")
                    {
                        Application.CurrentPageType = new Tenge_AuthorizationClinic(Application);
                    }
                    else if (Application.LastItem.NeedAuthorization)
                    {
                        if (Application.LastItem.Service_Id == "1339")
                        {
                            Application.CurrentPageType = new Tenge_AuthorizationChoise(Application);
                        }
                        else if (Application.LastItem.Service_Id == "728")
                        {
                            Application.CurrentPageType = new Tenge_AuthorizationStepnogorskERC(Application);
                        }
                        else if (ClientServer.Invoice.IsInvoiceProvider(Application.LastItem.Service_Id))
                        {
                            Application.CurrentPageType = new Tenge_AuthorizationEx(Application);
                        }
                        else
                        {
                            Application.CurrentPageType = new Tenge_Authorization(Application);
                        }
                    }
                    else
                    {
                        Application.CurrentPageType = new Tenge_Validate(Application);
                    }
                }
            }
        }

        public override void BeforeNavigateOnNextPage()
        {
            base.BeforeNavigateOnNextPage();
            // The page is disposed only when it implements IDisposable; otherwise nothing happens.
            var page = Page as IDisposable;
            if (page != null)
            {
                page.Dispose();
            }
        }
    }

    #region Tenge_Autorize

    public class Tenge_PrintCheckDuplicate : BasePrintCheckDuplicatePageType<Pages.Tenge.PrintCheckDuplicate>
    {
        public Tenge_PrintCheckDuplicate(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
            var supportPage = Page as ISupportVisualizePage;
            if (supportPage != null && Application.AgentDetailsDictionary.ContainsKey("SupportPhone") && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                supportPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);

            var timerPage = Page as ITimerVisualizePage;
            if (timerPage != null)
                Application.tengeTimeHelper.CurrentPage = Page as global::System.Windows.Controls.Page;
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Only Menu and Back are handled; Next and any other button leave the page as it is.
            if (obj is UI.VELRELINNavigationButton)
            {
                if (obj is UI.VELRELINNavigationButton_Menu || obj is UI.VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                }
            }
        }
    }

    #endregion
}

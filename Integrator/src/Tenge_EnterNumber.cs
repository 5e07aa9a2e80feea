/*
 * Drives the Tenge account number entry page. Inicialize adds the support phone and the timer
 * hookup when the page supports them. Navigation sends menu and back to the Tenge main page, and
 * sends next to authorization or validation, depending on the selected provider.
 */
using System;
using Pages.Tenge;
using System.Windows.Threading;
using UI;
using Pages;
using pelranix;
using devices;
using ClientServer;

namespace Integrator
{
    public class Tenge_EnterNumber : BaseEnterNumberPageType<NumberKeyboard>
    {
        public Tenge_EnterNumber(App app)
            : base(app)
        { 
        }

        public override void Handle()
        {
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            // The base setup runs first, so the optional additions below work on a page the base
            // class has already prepared.
            base.Inicialize();

            var itemCallCenter = Page as ISupportVisualizePage;
            if (itemCallCenter != null)
            {
                // The phone is shown only when the agent details have a non-empty SupportPhone
                // entry. A missing or empty entry leaves the page as it is.
                if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone")
                    && !String.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
                {
                    itemCallCenter.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
                }
            }

            var itemTimer = Page as ITimerVisualizePage;
            if (itemTimer != null)
            {
                // The timer helper is pointed at this page only when the page implements
                // ITimerVisualizePage.
                Application.tengeTimeHelper.CurrentPage = Page as System.Windows.Controls.Page;
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Buttons of any other navigation family are ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                    return;
                }

                if (obj is VELRELINNavigationButton_Next)
                {
                    // Next assumes LastItem holds the provider selected earlier, as a
                    // ProviderItem.
                    var item = (ProviderItem)Application.LastItem;

                    // Providers that need authorization go to the authorization page first. All
                    // others go straight to validation.
                    if (item.NeedAuthorization)
                    {
                        Application.CurrentPageType = new Tenge_Authorization(Application);
                        return;
                    }

                    Application.CurrentPageType = new Tenge_Validate(Application);
                    return;
                }
            }
        }
    }
}

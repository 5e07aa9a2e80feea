/*
 * Authorization page for one organization's service in the Tenge flow. Inicialize shows the
 * support phone when one is configured and registers the page with the timer helper. Menu and
 * Handle return to a new main menu, and Back rebuilds the previous number-entry page. Next appends
 * the organization code to the account number, then opens an amount page or an information page
 * depending on the provider's state.
 */
using System;
using System.Linq;

namespace Integrator
{
    public class Tenge_AuthorizationStepnogorskERC : BaseAuthorizationPageType<Pages.Tenge.AuthorizationStepnogorskERC>
    {
        public Tenge_AuthorizationStepnogorskERC(App app)
            : base(app)
        {
		}

        public override void Inicialize()
        {
            base.Inicialize();

            // The phone is set only when the page supports it and the SupportPhone entry exists
            // and is non-empty.
            if (Page is Pages.ISupportVisualizePage 
				&& Application.AgentDetailsDictionary.ContainsKey("SupportPhone") 
				&& !string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
            {
                ((Pages.ISupportVisualizePage)Page).SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
            }
            if ((Page is Pages.ITimerVisualizePage))
            {
				// Pages that show a timer are registered as the timer helper's current page.
				Application.tengeTimeHelper.CurrentPage = Page as System.Windows.Controls.Page;
            }
		}
		public override void Handle()
		{
			// Timeout or auto-handling returns to a new main menu.
			Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
			if (!(obj is UI.VELRELINNavigationButton))
			{
				return;
			}

			if (obj is UI.VELRELINNavigationButton_Menu)
			{
				Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
				return;
			}
			if (obj is UI.VELRELINNavigationButton_Back)
			{
				// A mobile-number keyboard sends Back through the factory; otherwise the previous
				// page type picks the new page, and if none match the page stays as it is.
				if (Application.LastItem.Keyboard == pelranix.KeyBoardType.MobileNumber)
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

				return;
			}
			if (obj is UI.VELRELINNavigationButton_Next)
			{
                // With a fatal terminal status the flow returns to the main menu before the
                // account number is changed.
                if (pelranix.TerminalStatus.IsFatal())
                {
                    Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
                    return;
                }

				var currentProvider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

				// The code is appended before the provider check, so the account number carries it
				// on every path below.
				Application.CurrentAccountNumber += Page.organizationCode;
				if (currentProvider != null
					&& !currentProvider.IsBlocked
					&& !pelranix.ProviderTroublesManager.Instance.IsDisableService(currentProvider.Service_Id))
				{
                    // Providers on the no-commission list get the no-commission amount page
                    // instead of the regular one.
                    if (pelranix.NoCommissionKZProvider.GetProviders().Contains(currentProvider.Service_Id))
                    {
                        Application.CurrentPageType = new Tenge_EnterSummNoCommission(Application);
                        return;
                    }

					Application.CurrentPageType = new Tenge_EnterSumm(Application);
				}
				else
				{
					// A missing, blocked or disabled provider leads to the "provider temporarily
					// unavailable" page.
					Application.CurrentPageType = new Tenge_InformationPage(Application, "Провайдер временно не доступен");
				}
			}
		}
	}
}

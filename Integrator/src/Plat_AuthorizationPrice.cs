/*
 * Handles the navigation buttons of the Plat authorization-price page. Menu returns to the main
 * page. Back rebuilds the number-entry page that PreviewPageType points to. Next opens amount
 * entry only when the provider for Application.CurrentServiceId is usable. Every transition is
 * made by assigning Application.CurrentPageType.
 */
using Pages.Plat;

using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
	public class Plat_AuthorizationPrice : BaseAuthorizationPricePageType<AuthorizationPrice>
	{
		public Plat_AuthorizationPrice(App app) : base(app)
		{
		}

		#region Overrides of BasePageType

		public override void Handle()
		{
			Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
		}
		
		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is PlatNavigationButton)
			{
				if (obj is PlatNavigationButton_Menu)
				{
					Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
				}
				else if (obj is PlatNavigationButton_Back)
				{
					// Back checks the type of PreviewPageType in a fixed order. The bank and phone
					// pages are rebuilt with Application.CurrentAccountNumber passed in, while the
					// generic keyboard pages further down are built from Application alone.
					if (Application.PreviewPageType is Plat_BankEnterNumber)
					{
						Application.CurrentPageType = new Plat_BankEnterNumber(Application, Application.CurrentAccountNumber);
					}
					else if (Application.PreviewPageType is Plat_BankEnterNumber2)
					{
						Application.CurrentPageType = new Plat_BankEnterNumber2(Application, Application.CurrentAccountNumber);
					}
					else if (Application.PreviewPageType is Plat_BankEnterNumber3)
					{
						Application.CurrentPageType = new Plat_BankEnterNumber3(Application, Application.CurrentAccountNumber);
					}
					else if (Application.PreviewPageType is Plat_PhoneAndDocumentNumber)
					{
						Application.CurrentPageType = new Plat_PhoneAndDocumentNumber(Application, Application.CurrentAccountNumber);
					}
					else if (((ProviderItem)Application.LastItem).Keyboard == KeyBoardType.Individual)
					{
						Application.CurrentPageType = Plat_EnterNumberFactory.getPage(Application.LastItem, Application);
					}
					else if (Application.PreviewPageType is Plat_AdvancedEnterNumber)
					{
						Application.CurrentPageType = new Plat_AdvancedEnterNumber(Application);
					}
					else if (Application.PreviewPageType is Plat_EnterNumber)
					{
						Application.CurrentPageType = new Plat_EnterNumber(Application);
					}
					else if (Application.PreviewPageType is Plat_MobileEnterNumber)
					{
						Application.CurrentPageType = new Plat_MobileEnterNumber(Application);
					}
				}
				else if (obj is PlatNavigationButton_Next)
				{
					// A fatal terminal status sends the user to the main page before any provider
					// lookup.
					if (TerminalStatus.IsFatal())
					{
						Application.CurrentPageType = Plat_MainFactory.GetInstance(Application);
						return;
					}
					ProviderItem provider =  Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);
					// The provider must exist, must not be IsBlocked and must not be disabled by
					// ProviderTroublesManager. Otherwise an information page says the provider is
					// temporarily unavailable.
					if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
						Application.CurrentPageType = new Plat_EnterSumm(Application);
					else
					{
						Application.CurrentPageType = new Plat_InformationPage(Application, "Провайдер временно не доступен");
					}
				}
			}
		}
		#endregion
	}
}

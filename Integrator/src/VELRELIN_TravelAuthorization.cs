/*
 * Travel authorization page for VELRELIN. Menu and Handle return to the index. Back reopens the
 * enter-number page for LastItem and, for four form types, refills it with this page's fixed
 * account number. Next checks terminal status and the provider for CurrentServiceId. It then opens
 * sum entry or a notice that the provider is unavailable.
 */
using Pages.Tenge;
using Integrator.States.Common.Qiwi;
using Integrator.States.Regional;
using pelranix;
using UI;
using Integrator.States;

namespace Integrator
{
	public class VELRELIN_TravelAuthorization : BaseAuthorizationTourPageType<Pages.VELRELIN.TravelAuthorization>
	{
		public VELRELIN_TravelAuthorization(App app) : base(app)
		{
		}

		public override void Handle()
		{
		    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is UI.VELRELINNavigationButton)
			{
				// Menu has no return, so execution goes on to the Back and Next checks below.
				if (obj is UI.VELRELINNavigationButton_Menu)
				    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);

				if (obj is UI.VELRELINNavigationButton_Back)
				{
					// The new page is made current first and then inspected. The casts test which
					// page type the factory chose, and at most one branch runs because each match
					// returns.
					Application.CurrentPageType = VELRELIN_EnterNumberFactory.getPage(Application.LastItem, Application);

				    var biblio = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.BiblioTravel>;
                    if (biblio != null)
                    {
                        // Page here is still this authorization page, so its FixedAccountNumber is
                        // copied into CurrentAccountNumber and shown on the new form. For example,
                        // a fixed number 12345 ends up both in CurrentAccountNumber and on the
                        // BiblioTravel form.
                        Application.CurrentAccountNumber = Page.FixedAccountNumber;
                        biblio.Page.SetNumber(Application.CurrentAccountNumber);
						return;
                    }

				    var pegas = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.PegasTouristik>;
                    if (pegas != null)
                    {
                        Application.CurrentAccountNumber = Page.FixedAccountNumber;
                        pegas.Page.SetNumber(Application.CurrentAccountNumber);
						return;
                    }

                    var to = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.TravelOperation>;
					if (to != null)
					{
						Application.CurrentAccountNumber = Page.FixedAccountNumber;
						to.Page.SetNumber(Application.CurrentAccountNumber);
						return;
					}

					var tm = Application.CurrentPageType as BaseEnterNumberPageType<Pages.VELRELIN.MultiForm>;
					if (tm != null)
					{
						Application.CurrentAccountNumber = Page.FixedAccountNumber;
						tm.Page.SetNumber(Application.CurrentAccountNumber);
					}
					// If none of the four types matches, the factory's page is kept without a
					// number.
					return;
				}

				if (obj is UI.VELRELINNavigationButton_Next)
				{
					// A fatal terminal status sends the user to the index before any provider
					// check.
					if (TerminalStatus.IsFatal())
					    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
					else
					{
						// The provider is looked up by CurrentServiceId, not taken from LastItem.
						ProviderItem provider = Application.UIDataLayerManager.GetProviderByServiceId(Application.CurrentServiceId);

						// All three checks must pass. A missing, blocked or trouble-disabled
						// provider leads to VELRELIN_InformationPage with an unavailability
						// message.
						if (provider != null && !provider.IsBlocked && !ProviderTroublesManager.Instance.IsDisableService(provider.Service_Id))
						{
							// The account number is set before VELRELIN_EnterSumm is built.
							Application.CurrentAccountNumber = Page.FixedAccountNumber;
							Application.CurrentPageType = new VELRELIN_EnterSumm(Application);
						} else
						    Application.CurrentPageType = new VELRELIN_InformationPage(Application, "Провайдер временно не доступен");
					}
				}
			}
		}
	}
}

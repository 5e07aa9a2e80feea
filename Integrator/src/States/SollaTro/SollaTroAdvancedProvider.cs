/*
 * Extended-keyboard account entry for SollaTro. Back and Menu call Handle, which opens the
 * SollaTro index through its factory with true as the second argument. Next opens authorization
 * for providers that need it.
 */
using Pages.SollaTro;

using pelranix;
using UI;

namespace Integrator.States.SollaTro
{
	/// <summary>
	/// Account entry page for SollaTro providers that need an extended keyboard.
	/// </summary>
	public class SollaTroAdvancedProvider : BaseEnterNumberPageType<AdvancedProviderPage>
	{
		public SollaTroAdvancedProvider(App app) : base(app)
		{
		}

		public override void Handle()
		{
			Application.CurrentPageType = Integrator.States.SollaTro.Factories.SollaTroIndexFactory.GetInstance(Application, true);
		}

		#region Overrides of BaseEnterNumberPageType

		public override void Inicialize()
		{
			base.Inicialize();
		}

		#endregion

		#region Overrides of BasePageType

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			try
			{
				if (obj != null && obj is SollaTroNavigationButton)
				{
					if (obj is SollaTroNavigationButton_Back || obj is SollaTroNavigationButton_Menu)
					{
						this.Handle();
					}
					else
					{
						// The cast to ProviderItem runs for every SollaTro button other than Back
						// and Menu. If the cast or any navigation throws, the empty catch drops
						// the exception and the page stays. Next with a provider that needs no
						// authorization changes no page here.
						ProviderItem lastItem = (ProviderItem)Application.LastItem;
						if (obj is SollaTroNavigationButton_Next)
						{
							if (lastItem.NeedAuthorization)
							{
								Application.CurrentPageType = new SollaTroAuthorization(Application);
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		#endregion
	}
}

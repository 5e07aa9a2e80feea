/*
 * SollaTro start page. Each control button sets Application.LastItem to a category from
 * UIDataLayerManager and opens SollaTroGroupsAndProviders. Navigation buttons lead to the index,
 * provider search or receipt-duplicate pages. The overridden page properties give the base page
 * type SollaTro pages for groups, number entry and information. The three properties with no
 * SollaTro page throw instead. Handle calls SollaTroIndexFactory with false, where the advanced
 * provider page passes true.
 */
using System;
using Pages.SollaTro;

using pelranix;
using UI;

using Integrator.States.SollaTro.Factories;

namespace Integrator.States.SollaTro
{
	/// <summary>
	/// Start page of the SollaTro theme: it routes category buttons to the provider list and
	/// navigation buttons to search or duplicate-receipt screens.
	/// </summary>
	public class SollaTroMain : BaseMainPageType<MainPage>
	{
		public SollaTroMain(App app) : base(app)
		{
			// Control buttons are subscribed here in the constructor, while navigation buttons
			// arrive through the overridden nPage_onNavigationButtonClick.
			Page.onControlButtonClick += iPage_onControlButtonClick;
		}

		#region Overrides of BasePageType

		public override void Handle() => Application.CurrentPageType = SollaTroIndexFactory.GetInstance(Application, false);

		public override void Inicialize()
		{
			base.Inicialize();
		}

		#endregion

		/// <summary>
		/// The override has an empty body, so this theme plays nothing when the hook is called.
		/// </summary>
		protected override void PlaySoundOnMain()
		{
		}

		/// <summary>
		/// Each read builds a new groups-and-providers page.
		/// </summary>
		protected override IBasePageType Pages => new SollaTroGroupsAndProviders(Application);

		/// <summary>
		/// Each read asks SollaTroEnterNumberFactory for a page matching the current LastItem, so
		/// the result depends on LastItem being set beforehand.
		/// </summary>
		protected override IBasePageType EnterNumber => SollaTroEnterNumberFactory.GetPage(Application.LastItem, Application);

		/// <summary>
		/// Builds an information page that shows the given label.
		/// </summary>
		protected override IBasePageType NotEnable(string label) => new SollaTroInformation(Application, label);

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// The try covers all navigation. Any exception is swallowed and the current page
			// stays.
			try
			{
				// Only SollaTro navigation buttons are handled here; other button types are ignored.
				if (obj != null && obj is SollaTroNavigationButton)
				{
					if (obj is SollaTroNavigationButton_Menu)
					{
						// Menu calls Handle, which goes to the SollaTro index page.
						Handle();
					}
					else if (obj is SollaTroNavigationButton_FindProvider)
					{
						Application.CurrentPageType = new SollaTroFindProvider(Application);
					}
					else if (obj is SollaTroNavigationButton_PrintCheckDuplicate)
					{
						Application.CurrentPageType = new SollaTroCheckDuplicate(Application);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// The SollaTro theme has none of these three screens, so reading any of them throws.
		/// </summary>
		protected override IBasePageType MobileEnterNumber => throw new InvalidOperationException("Такой страницы нет!");

		protected override IBasePageType Pages2 => throw new InvalidOperationException("Такой страницы нет!");

		protected override IBasePageType Validate => throw new InvalidOperationException("Такой страницы нет!");

		private void iPage_onControlButtonClick(ControlButton obj)
		{
			// Non-SollaTro buttons and unmatched SollaTro buttons do nothing. Some categories come
			// from dedicated UIDataLayerManager getters and others from GetItemById with a fixed
			// id. Either way, LastItem is assigned before SollaTroGroupsAndProviders is
			// constructed.
			if (obj != null && obj is SollaTroControlButton)
			{
				if (obj is SollaTroControlButton_Mobile)
				{
					Application.LastItem = Application.UIDataLayerManager.GetMobile();
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Communal)
				{
					Application.LastItem = Application.UIDataLayerManager.GetZKX();
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Television)
				{
					Application.LastItem = Application.UIDataLayerManager.GetItemById(13L);
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Beauty)
				{
					Application.LastItem = Application.UIDataLayerManager.GetItemById(20L);
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Coupon)
				{
					Application.LastItem = Application.UIDataLayerManager.GetItemById(3004L);
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Game)
				{
					Application.LastItem = Application.UIDataLayerManager.GetGame();
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Bookmaker)
				{
					Application.LastItem = Application.UIDataLayerManager.GetBukmeker();
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Internet)
				{
					Application.LastItem = Application.UIDataLayerManager.GetInternet();
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
				else if (obj is SollaTroControlButton_Other)
				{
					Application.LastItem = Application.UIDataLayerManager.GetItemById(14L);
					Application.CurrentPageType = new SollaTroGroupsAndProviders(Application);
				}
			}
		}
	}
}

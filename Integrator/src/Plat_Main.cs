/*
 * Main index page for the Plat theme. Initialization hooks the index page's control buttons, which
 * open the offer, find-provider or duplicate-check pages, and shows the support phone from the
 * agent details. The overrides supply Plat pages for the base class's targets, and navigation
 * buttons do nothing here.
 */
using System;
using UI;
using Integrator.States;

namespace Integrator
{
	public class Plat_Main : BaseMainPageType<Pages.Plat.Main>
	{
		public Plat_Main(App app) : base(app) { }

		public override void Handle()
		{
			// Handle swaps in a fresh main instance from the factory with false, whereas the
			// fiscal preview passes true.
			Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, false);
		}

		public override void Inicialize()
		{
			base.Inicialize();

			// If the page is not an IIndexPage, no control-button handler is attached and no phone
			// is set.
			var iPage = Page as global::Pages.IIndexPage;
			if (iPage != null)
			{
				iPage.onControlButtonClick += iPage_onControlButtonClick;
				// The key check guards the indexer, and the emptiness check leaves the page's own
				// phone when the value is blank.
				if (Application.AgentDetailsDictionary.ContainsKey("SupportPhone") &&
					!string.IsNullOrEmpty(Application.AgentDetailsDictionary["SupportPhone"]))
				{
					iPage.SetCallCenterPhone(Application.AgentDetailsDictionary["SupportPhone"]);
				}
			}
		}

		/// <summary>
		/// Empty override, so no sound plays when the main page is shown.
		/// </summary>
		protected override void PlaySoundOnMain()
		{
		}

		private void iPage_onControlButtonClick(ControlButton obj)
		{
			if (obj is PlatControlButton)
			{
				if (obj is PlatControlButton_IndexOffer)
				{
					Application.CurrentPageType = new Plat_OfferPage(Application);
				}
				else
				if (obj is PlatControlButtom_IndexFindProvider)
				{
					Application.CurrentPageType = new Plat_PagesFindProvider(Application);
				}
				else
				if (obj is PlatControlButtom_IndexPrintCheckDuplicate)
				{
					Application.CurrentPageType = new Plat_PrintCheckDuplicate(Application);
				}
			}
		}


		protected override IBasePageType Pages
		{
			get { return new Plat_Pages(Application); }
			
		}

		protected override IBasePageType EnterNumber
		{
			get { return Plat_EnterNumberFactory.getPage(Application.LastItem, Application); }
			
		}

		protected override IBasePageType NotEnable(string label)
		{
			return new Plat_InformationPage(Application, label);
		}

		/// <summary>
		/// Navigation buttons are deliberately ignored on the Plat main page.
		/// </summary>
		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			
		}		

		protected override IBasePageType MobileEnterNumber
		{
			get { return new Plat_MobileEnterNumber(Application); }
			
		}

		protected override IBasePageType Pages2
		{
			get { return new Plat_Pages2(Application); }
		}

		protected override IBasePageType Validate
		{
			// Reading Validate throws InvalidOperationException instead of returning a page.
			get { throw new InvalidOperationException("Такой страницы в Кибере нет!"); }
			
		}
	}
}

/*
 * Find-provider page state for the NorteRia theme: it supplies the concrete pages the base class
 * uses for its navigation targets. Handle returns to the NorteRia main page, the menu button does
 * the same, and Pages2 and Validate yield null.
 */
using DataTransferObjects;
using UI;

namespace Integrator
{
	public class NorteRia_PagesFindProvider : BaseFindProviderPageType<Pages.Theme1.PagesFindProvider>
	{
		public NorteRia_PagesFindProvider(App app) : base(app) { }

		public override void Handle()
		{
			Application.CurrentPageType = new NorteRia_Main(Application);
		}

		protected override IBasePageType Pages
		{
			get { return new NorteRia_Pages(Application); }
			
		}

		protected override IBasePageType EnterNumber
		{
			// The enter-number page depends on Application.LastItem and is picked by the factory.
			get { return NorteRia_EnterNumberFactory.getPage(Application.LastItem, Application); }
		}

		protected override IBasePageType NotEnable(string label)
		{
			return new NorteRia_InformationPage(Application, label);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			if (obj is NorteRiaNavigationButton)
			{
				// Only the menu button acts; other NorteRia navigation buttons are ignored here.
				if (obj is NorteRiaNavigationButton_Menu)
					Application.CurrentPageType = new NorteRia_Main(Application);
			}
		}

		protected override IBasePageType MobileEnterNumber
		{
			get { return new NorteRia_MobileEnterNumber(Application); }
			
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
}

/*
 * Find-provider page for the Tenge theme. It gives the base search class its routes: Tenge_Pages
 * for lists, an enter-number page from Tenge_EnterNumberFactory, Tenge_InformationPage for
 * unavailable services, and Tenge_MobileEnterNumber. Pages2 and Validate return null.
 */
using pelranix;
 
using UI;

namespace Integrator
{
	/// <summary>
	/// Стрнаица поиска провайдера по категории
	/// </summary>
	public class Tenge_FindProvider : BaseFindProviderPageType<Pages.Tenge.FindProvider>
	{
        public Tenge_FindProvider(App app) : base(app)
		{
		}
		
		public override void Handle()
		{
            // Handle and the Menu button both go to the Tenge main page from the factory, with
            // true as the second argument.
            Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
        }

		protected override IBasePageType Pages
        {
            get { return new Tenge_Pages(Application); }
		}

		protected override IBasePageType EnterNumber
        {
			// The factory chooses the page from LastItem as it is when this property is read.
			get { return Tenge_EnterNumberFactory.getPage(Application.LastItem, Application); }
		}

		protected override IBasePageType NotEnable(string label)
		{
			return new Tenge_InformationPage(Application, label);
		}

		protected override void nPage_onNavigationButtonClick(NavigationButton obj)
		{
			// Only the VELRELIN Menu button acts, returning to the Tenge main page.
			if (obj is NavigationButton)
				if (obj is UI.VELRELINNavigationButton)
					if (obj is UI.VELRELINNavigationButton_Menu)
                        Application.CurrentPageType = Tenge_MainFactory.GetInstance(Application, true);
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
}

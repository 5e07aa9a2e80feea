/*
 * Shows an information page for the PinPad theme. Handle and the Back navigation button both
 * return to the index page from PinPad_IndexFactory; every other navigation button is ignored.
 */
using Pages.PinPadTheme;

namespace Integrator.States.PinPadTheme
{
	public class PinPad_Info : BaseInformationPageType<Info>
	{
		public PinPad_Info(App app, string label) : base(app, label)
		{ }

		public override void Handle()
		{
			Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
		}

		protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
		{
			if (obj is UI.PinPadNavigationButton && obj is UI.PinPadNavigationButton_Back) 
			{
				Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
			}
		}
	}
}

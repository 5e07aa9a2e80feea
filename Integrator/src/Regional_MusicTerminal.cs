/*
 * Regional music-terminal page that opens the settings page when its settings button is clicked
 * and gives the base the regional index as IndexPage.
 */
using Pages.VELRELIN.MusicTerminal;

using pelranix;
using UI;

namespace Integrator
{
	public class Regional_MusicTerminal : BaseMusicTerminalPage<Pages.VELRELIN.MusicTerminal.MusicTerminal>
	{
		public Regional_MusicTerminal(App app) : base(app)
		{
			Page.SettingsButtonClick += Page_SettingsButtonClick;
		}

		private void Page_SettingsButtonClick()
		{
			Application.CurrentPageType = new Regional_MusicTerminalSettings(Application);
		}

		public override void Dispose()
		{
			base.Dispose();
			// The handler attached in the constructor is removed here, so the page no longer calls
			// into this instance.
			Page.SettingsButtonClick -= Page_SettingsButtonClick;
		}

		protected override IBasePageType IndexPage => Regional_IndexFactory.GetInstance(Application);
	}
}

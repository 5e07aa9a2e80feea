/*
 * Error screen for the music-terminal theme. Its settings button opens the settings state, and
 * IndexPage returns a new MusicTheme_Index each time it is read.
 */
using UI;
using System.Windows.Threading;
using System.Windows.Controls;

namespace Integrator.States.MusicTheme
{
    public class MusicTheme_MusicTerminalError : BaseMusicTerminalErrorPage<Pages.VELRELIN.MusicTerminal.ErrorPage>
    {
        public MusicTheme_MusicTerminalError(App app)
    		: base(app)
        {
            Page.SettingsButtonClick += Page_SettingsButtonClick;
        }

        public void Page_SettingsButtonClick()
        {
            Application.CurrentPageType = new MusicTheme_MusicTerminalSettings(Application);
        }

        protected override IBasePageType IndexPage
        {
            get { return new MusicTheme_Index(Application); }
        }

    }
}

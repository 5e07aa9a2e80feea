/*
 * Error page of the music terminal in the Regional theme. Its settings button opens
 * Regional_MusicTerminalSettings, and the IndexPage override gives the base page the Regional
 * index page.
 */
using System;
using UI;
using Pages.VELRELIN.MusicTerminal;
using Media = System.Windows.Media;

namespace Integrator
{
    public class Regional_MusicTerminalError : BaseMusicTerminalErrorPage<ErrorPage>
    {
        public Regional_MusicTerminalError(App app)
            : base(app)
        {
            Page.SettingsButtonClick += new Action(Page_SettingsButtonClick);
        }

        public void Page_SettingsButtonClick()
        {
            Application.CurrentPageType = new Regional_MusicTerminalSettings(Application);
        }

        /// <summary>
        /// Read anew each time, so it returns whatever Regional_IndexFactory gives at that moment.
        /// </summary>
        protected override IBasePageType IndexPage
        {
            get { return Regional_IndexFactory.GetInstance(Application); }
        }
    }
}

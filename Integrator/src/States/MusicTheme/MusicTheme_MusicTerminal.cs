/*
 * Music terminal screen for MusicTheme: the settings button opens the settings page, and Dispose
 * detaches that handler.
 */
using System;
using Integrator.States.Banner;

namespace Integrator.States.MusicTheme
{
    public class MusicTheme_MusicTerminal : BaseMusicTerminalPage<Pages.VELRELIN.MusicTerminal.MusicTerminal>
    {
        public MusicTheme_MusicTerminal(App app) : base(app)
        {
            Page.SettingsButtonClick += new Action(Page_SettingsButtonClick);
        }

        private void Page_SettingsButtonClick()
        {
            Application.CurrentPageType = new MusicTheme_MusicTerminalSettings(this.Application);
        }

        public override void Dispose()
        {
            base.Dispose();
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in the constructor.
            Page.SettingsButtonClick -= new Action(Page_SettingsButtonClick);
        }

        protected override IBasePageType IndexPage
        {
            get { return new MusicTheme_Index(Application); }
        }
    }
}

/*
 * Settings state for the music terminal. Only the Back navigation button is handled: it returns to
 * the music terminal page, or to that page's error page if building the terminal page throws.
 */
using Pages.VELRELIN.MusicTerminal;
using System;
using UI;

namespace Integrator.States.MusicTheme
{
    public class MusicTheme_MusicTerminalSettings : BaseMusicTerminalSettingsPage<SettingsPage>
    {
        public MusicTheme_MusicTerminalSettings(App app)
            : base(app)
        {
        }




        #region MusicTerminal Event
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // All other VELRELIN buttons and all non-VELRELIN buttons fall through with no effect.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Back)
                {
                    try
                    {
                        Application.CurrentPageType = new MusicTheme_MusicTerminal(Application);
                    }
                    catch (Exception ex)
                    {
                        pelranix.Logs.AddToExceptionLog(ex);
                        // After logging, the error page replaces the terminal page that failed to
                        // build.
                        Application.CurrentPageType = new MusicTheme_MusicTerminalError(Application);
                    }

                    return;
                }
            }
        }
        #endregion
    }
}

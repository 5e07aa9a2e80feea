/*
 * Handles navigation for the regional music terminal settings page. Only the back button acts: it
 * opens the music terminal page, or that terminal's error page if opening fails.
 */
using System;
using pelranix;
using Pages.VELRELIN.MusicTerminal;
using UI;

namespace Integrator
{
    public class Regional_MusicTerminalSettings : BaseMusicTerminalSettingsPage<SettingsPage>
    {
        public Regional_MusicTerminalSettings(App app)
            : base(app)
        {
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton && obj is VELRELINNavigationButton_Back)
            {
                // Any other button falls through and changes nothing.
                try
                {
                    Application.CurrentPageType = new Regional_MusicTerminal(Application);
                }
                catch (Exception ex)
                {
                    // Logging the exception and then switching to the error page means a failure
                    // while building the terminal page still leaves a page on screen.
                    Logs.AddToExceptionLog(ex);
                    Application.CurrentPageType = new Regional_MusicTerminalError(Application);
                }
            }
        }
    }
}

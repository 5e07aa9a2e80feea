/*
 * Settings screen of the music terminal whose only action is Back. Back reopens the music terminal
 * page. If building that page throws, the exception is logged and the music terminal error page is
 * shown instead. Other buttons do nothing.
 */
using pelranix;
using System;

using UI;

namespace Integrator
{
    public class VELRELIN_MusicTerminalSettings : BaseMusicTerminalSettingsPage<Pages.VELRELIN.MusicTerminal.SettingsPage>
    {
        public VELRELIN_MusicTerminalSettings(App app) : base(app)
        {
            
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Back)
                {
                    try
                    {
                        Application.CurrentPageType = new VELRELIN_MusicTerminal(Application);
                    }
                    catch (Exception r)
                    {
                        Logs.AddToExceptionLog(r);
                        Application.CurrentPageType = new VELRELIN_MusicTerminalError(Application);
                    }
                }
            }
        }
    }
   
}

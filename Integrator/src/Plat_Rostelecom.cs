/*
 * Account-number entry state for one Plat provider, built on the number-entry base page. Its
 * navigation handler sends Menu and Back to the main menu. Next goes to authorization when the
 * provider needs it, to the main menu when the terminal is in a fatal state, and otherwise to
 * amount entry.
 */
using System.Windows;
using System.Windows.Controls;
using UI;
using pelranix;

namespace Integrator
{
    public class Plat_Rostelecom : BaseEnterNumberPageType<Pages.Plat.Rostelecom>
    {
        public Plat_Rostelecom(App app)
            : base(app)
        {
        }
        public override void Handle()
        {
            Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Buttons that are not PlatNavigationButton, or are Plat buttons other than Menu, Back and
        /// Next, do nothing here.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is PlatNavigationButton)
            {
                if (obj is PlatNavigationButton_Menu || obj is PlatNavigationButton_Back)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    return;
                }

                if (obj is PlatNavigationButton_Next)
                {
                    // The cast assumes the chosen item is a ProviderItem; any other type throws
                    // here.
                    ProviderItem r = (ProviderItem)Application.LastItem;

                    if (r.NeedAuthorization)
                    {
                        Application.CurrentPageType = new Plat_Authorization(Application);
                        return;
                    }

                    // With a fatal terminal status the customer goes back to the main menu and
                    // never reaches amount entry.
                    if (pelranix.TerminalStatus.IsFatal())
                        Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                    else
                        Application.CurrentPageType = new Plat_EnterSumm(Application);
                    return;

                }
            }
        }

        public override void Dispose()
        {
            // The page is disposed before the base cleanup.
            Page.Dispose();
            base.Dispose();
        }
    }
}

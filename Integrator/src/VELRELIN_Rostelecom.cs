/*
 * Handles the VELRELIN account-number entry screen. Menu and Back, like Handle, return to the
 * VELRELIN index page. Next goes to authorization if the last chosen provider requires it and to
 * validation otherwise.
 */
using UI;
using System.Windows;
using Integrator.States;

namespace Integrator
{
    // Экран ввода идентификации абонента(лицевой счет)
    public class VELRELIN_Rostelecom : BaseEnterNumberPageType<Pages.VELRELIN.Rostelecom>
    {
        public VELRELIN_Rostelecom(App app)
    		: base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            // Buttons that are not VELRELIN navigation buttons are ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu || obj is VELRELINNavigationButton_Back)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (obj is VELRELINNavigationButton_Next)
                {
                    // Application.LastItem must be a pelranix.ProviderItem at this point, because
                    // the cast throws for any other type.
                    if (((pelranix.ProviderItem)Application.LastItem).NeedAuthorization)
                    {
                        Application.CurrentPageType = new VELRELIN_Authorization(Application);
                        return;
                    }

                    Application.CurrentPageType = new VELRELIN_Validate(Application);
                }
            }
        }

        public override void Dispose()
        {
            // The page is disposed before the base state.
            Page.Dispose();
            base.Dispose();
        }
    }
}

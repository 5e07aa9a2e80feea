/*
 * Authorization page of the TM flow. Menu and timeout go to the TM index page. Back returns to the
 * number-entry page that matches the keyboard type of the last selected provider. Next goes to the
 * index when the terminal status is fatal, to the pay-type choice when cards are enabled, and to
 * sum entry otherwise. Inicialize only defers to the base class.
 */
using UI;
using Pages;
using System.Windows.Controls;
using Integrator.States.TM.Factories;
using Pages.TM;

namespace Integrator
{
    public class TM_Authorization : BaseAuthorizationPageType<Authorization>
    {
        public TM_Authorization(App app)
            : base(app)
        {
        }

        public override void Handle()
        {
            Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
        }

        public override void Inicialize()
        {
            base.Inicialize();
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Buttons that are not a VELRELINNavigationButton are ignored.
            if (obj is VELRELINNavigationButton)
            {
                if (obj is VELRELINNavigationButton_Menu)
                {
                    Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true); 
                    return;
                }

                if (obj is VELRELINNavigationButton_Back)
                {
                    pelranix.ProviderItem provider = Application.LastItem as pelranix.ProviderItem;
                    // Advanced and plain number keyboards each have their own page; every other
                    // keyboard type falls back to the mobile-number page.
                    if (provider.Keyboard == pelranix.KeyBoardType.EnterNumber_Advanced       /* 3 */
                        )
                    {
                        Application.CurrentPageType = new TM_AdvancedEnterNumber(Application);
                    }
                    else if (provider.Keyboard == pelranix.KeyBoardType.EnterNumber     /* 2 */
                        )
                    {
                        Application.CurrentPageType = new TM_EnterNumber(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new TM_EnterMobileNumber(Application);
                    }
                    return;
                    
                }
                if (obj is VELRELINNavigationButton_Next)
                {
                    // The fatal check comes first, so no payment page opens while the terminal
                    // status is fatal. The card setting only decides whether the pay-type choice
                    // is shown before sum entry.
                    if (pelranix.TerminalStatus.IsFatal())
                    {
                        Application.CurrentPageType = TM_IndexFactory.GetInstance(Application, true);
                        return;
                    }
                    if (Application.clientsettings.EnableCards)
                    {
                        Application.CurrentPageType = new TM_PayTypeChoise(Application);
                        return;
                    }

                    Application.CurrentPageType = new TM_EnterSumm(Application);
                }
            }
        }


    }
}

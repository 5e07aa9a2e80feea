/*
 * Authorization step of the GarmeBex flow. It routes navigation button clicks on the Authorize
 * page to the next state by setting Application.CurrentPageType. Back returns to number entry, and
 * Menu and Handle both go to the index built by GarmeBex_IndexFactory. Next picks between the
 * index, payment type choice and amount entry.
 */
using pelranix;
using UI;
using Pages.GarmeBexTheme;
using Integrator.States.GarmeBexTheme.Factories;

namespace Integrator
{
    public class GarmeBex_Autorize : BaseValidatePageType<Authorize>
    {
        public GarmeBex_Autorize(App app) : base(app) {}

        public override void Inicialize()
        {
            base.Inicialize();
        }

        public override void Handle()
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            if (obj is VELRELINNavigationButton_Back)
            {
                Application.CurrentPageType = new GarmeBex_EnterNumber(Application);
            }

            if (obj is VELRELINNavigationButton_Menu)
            {
                Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
            }

            if (obj is VELRELINNavigationButton_Next)
            {
                // A fatal terminal status sends the customer back to the index instead of going on
                // to payment.
                if (TerminalStatus.IsFatal())
                {
                    Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
                }
                else
                {
                    // With cards enabled in client settings the customer first picks a payment
                    // type; otherwise the flow goes straight to entering the sum.
                    if (Application.clientsettings.EnableCards)
                    {
                        Application.CurrentPageType = new GarmeBex_PayTypeChoise(Application);
                    }
                    else
                    {
                        Application.CurrentPageType = new GarmeBex_EnterSumm(Application);
                    }
                }
            }
        }
    }
}

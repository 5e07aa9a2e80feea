/*
 * Reacts to the payment-type choice on the GarmeBex page. Mobile goes to fixed-sum entry unless
 * the terminal is in a fatal state, in which case it returns to the index. Any other pay type goes
 * to user-sum entry, and Handle and every navigation button return to the index.
 */
using System;

using UI;
using pelranix;

using Pages;

using Integrator.States.GarmeBexTheme.Factories;
using Pages.GarmeBexTheme;

namespace Integrator
{
    public class GarmeBex_PayTypeChoise : BasePayTypeChoisePageGarmeBex<PayTypeChoise>
    {
        public GarmeBex_PayTypeChoise(App app) : base(app) { }

        public override void Inicialize()
        {
            base.Inicialize();

            // The choice handler is attached only when the base Inicialize has left a Page; with a
            // null Page, no choice event can reach iPage_onPayTypeChoise.
            if (Page != null)
                Page.onPayTypeChoise += new Action<pelranix.TM.PayTypeTM>(iPage_onPayTypeChoise);
        }

        void iPage_onPayTypeChoise(pelranix.TM.PayTypeTM payTypeChoise)
        {
            if (payTypeChoise == pelranix.TM.PayTypeTM.Mobile)
            {
                if (TerminalStatus.IsFatal())
                    Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application,true);
                else
                    Application.CurrentPageType = new GarmeBex_EnterSumm(Application);
            }
            else
            {
                Application.CurrentPageType = new GarmeBex_EnterUserSummPage(Application);
            }
        }

        public override void Handle()
        {
            Application.CurrentPageType = GarmeBex_IndexFactory.GetInstance(Application, true);
        }

        /// <summary>
        /// Every navigation button, whatever its kind, ends in Handle and so in a fresh index page.
        /// </summary>
        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            Handle();
        }
    }
}

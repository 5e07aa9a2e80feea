/*
 * Account entry for the Qiwi flow. Next moves to Qiwi_PaymentAgreement, and Back runs the same
 * Handle as timeout, which returns to the current theme's index page.
 */
using devices;
using Integrator;
using Integrator.States.Base;
using pelranix;
using System.Windows.Controls;
using Pages.CommonPages.Qiwi;

namespace Integrator.States.Common.Qiwi
{
    public class Qiwi_EnterNumber : BaseEnterNumberPageType<Pages.CommonPages.Qiwi.EnterNumber>, IAutoRefresh
    {
        public Qiwi_EnterNumber(App app)
            : base(app)
        {
            // Page is used here directly, so the base constructor must already have created it.
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
        }

        void Page_onNextButtonClick()
        {
            Application.CurrentPageType = new Qiwi_PaymentAgreement(Application);
        }

        void Page_onBackButtonClick()
        {
            Handle();
        }

        public override void Handle()
        {
            // Returns to the index of the current theme; for any theme other than VELRELIN or Regional
            // it stays put.
            if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }
    }
}

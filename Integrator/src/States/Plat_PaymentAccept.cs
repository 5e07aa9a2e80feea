/*
 * Plat payment-accepted page. On load it turns off the bill validator, and Next or the timeout
 * returns to the cached Plat main page. Every handler swallows exceptions, so an error leaves the
 * terminal on this page.
 */
using System;
using pelranix;

namespace Integrator.States
{
    public class Plat_PaymentAccept : BasePaymentAcceptPageType<Pages.Plat.Ok>
    {

        public Plat_PaymentAccept(App app)
            : base(app)
        {

        }


        public override void Handle()
        {
            try
            {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
            }
            catch (Exception)
            {
                
            }
        }

        public override void DownloadComplete()
        {
            try
            {
                base.DownloadComplete();
                // Runs after the base load step, so if that step throws the validator is not
                // deactivated.
                Application.DesactivateValidator();
            }
            catch (Exception)
            {
                
                
            }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                if (obj is UI.PlatNavigationButton && obj is UI.PlatNavigationButton_Next)
                {
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
                }
            }
            catch (Exception)
            {

            }
        }

        public override void Dispose()
        {
            Page.Dispose();
            base.Dispose();
        }
    }
}

/*
 * Shows the confirmation page after a VELRELIN payment. Handle and the Next button return to the
 * VELRELIN index page. Auto-refresh is allowed only while no payment sum is held. DownloadComplete
 * deactivates the validator even when base loading throws. A promo press opens the promo page, but
 * only on 1280x1024 screens. Each handler swallows its own exceptions.
 */
using System;
using Pages.VELRELIN;
using Integrator.States;


namespace Integrator
{
    public class VELRELIN_PaymentAccept : BasePaymentAcceptPageType<Pages.VELRELIN.Ok>
    {
        public VELRELIN_PaymentAccept(App app)
            : base(app)
        {
            Page.onPromoButtonPresses += Page_onPromoButtonPressed;
        }

        public override void Handle()
        {
            try
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }
            catch (Exception) { }
        }

		public override bool MayBeRefresh
		{
			get
			{
				// Auto-refresh is allowed only when the current payment sum is zero.
				return Application.CurrentPaymentSum == 0;
			}
		}

        public override void DownloadComplete()
        {
            try
            {
                // The inner finally deactivates the validator even when base.DownloadComplete
                // throws; the outer catch then drops that exception.
                try
                {
                    base.DownloadComplete();
                }
                finally
                {
                    Application.DesactivateValidator();
                }
            }
            catch (Exception) { }
        }

        protected override void nPage_onNavigationButtonClick(UI.NavigationButton obj)
        {
            try
            {
                if (obj is UI.VELRELINNavigationButton)
                {
                    if (obj is UI.VELRELINNavigationButton_Next)
                    {
                        Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                    }
                }
            }
            catch (Exception) { }
        }

        public override void Dispose()
        {
            // Here the page is disposed before the base cleanup, the reverse of the order in
            // Tenge_EnterSumm.
            Page.Dispose();
            base.Dispose();
        }

        protected virtual void Page_onPromoButtonPressed(int promoNumber)
        {
            try
            {
                // On other screen sizes a promo press does nothing.
                if (pelranix.MonitorSizeHelper.Is1280on1024)
                {
                    Application.CurrentPageType = new Integrator.States.Banner.Promotion.Promo_Page(Application, promoNumber);
                }
            }
            catch
            { }
        }
    }
}

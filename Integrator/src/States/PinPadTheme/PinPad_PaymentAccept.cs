/*
 * Payment acceptance page of the PinPad theme. Handle and the Next navigation button both go to
 * the index page from PinPad_IndexFactory. After the base DownloadComplete step the bill validator
 * is deactivated, and on disposal the page is disposed before the base cleanup.
 */
using Pages.PinPadTheme;
using UI;
using devices;
using System;

namespace Integrator.States.PinPadTheme
{
    public class PinPad_PaymentAccept : BasePaymentAcceptPageType<PaymentAccept>
    {
        public PinPad_PaymentAccept(App app) : base(app) { }

        /// <summary>
        /// Переход на следующую страницу
        /// </summary>
        public override void Handle()
        {
            Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            // Runs after the base step so that the validator ends up deactivated on this page.
            Application.DesactivateValidator();
        }

        protected override void nPage_onNavigationButtonClick(NavigationButton obj)
        {
            // Any exception while navigating is swallowed, and the user stays on this page.
            try
            {
                if (obj is PinPadNavigationButton)
                {
                    if (obj is PinPadNavigationButton_Next)
                    {
                        Application.CurrentPageType = PinPad_IndexFactory.GetInstance(Application);
                        return;
                    }
                }
            }
            catch (Exception)
            {}
        }

        public override void Dispose()
        {
            // The page is disposed first, then the base cleanup runs.
            Page.Dispose();
            base.Dispose();
        }
    }
}

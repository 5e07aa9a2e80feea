/*
 * Main page of the credit banner. The Payment button leaves through Handle to the payment system's
 * index page, and CreditInfo opens SYVONO_Name. Inicialize records the previous page type in
 * GlobalValues.PaymentSystemIndexPage only if nothing is stored yet, and Handle uses that stored
 * page's type to pick the theme's index factory. The page may auto-refresh after 15 seconds.
 */
using System;
using Pages.Banner.DalriBex;
using Pages.Banner.DalriBex.Helpers;
using pelranix;

namespace Integrator.States.CreditDalriBex
{
    public class SYVONO_Main :BasePageType<MainPage>,IAutoRefresh
    {
        public SYVONO_Main(App app)
            : base(app)
        {
            Page = new MainPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            // Payment and CreditInfo are the only buttons handled; any other button is ignored.
            if (obj == ControlButton.Payment)
                Handle();
            if (obj == ControlButton.CreditInfo)
                Application.CurrentPageType = new SYVONO_Name(Application);
        }

        public override void Inicialize()
        {
            // Only the first visit stores a value; later visits keep it, so the page that first
            // led here decides where Handle returns.
            if (GlobalValues.PaymentSystemIndexPage == null)
                GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members



        public int TimeOnPage
        {
            get { return 15; }
        }

        /// <summary>
        /// Only VELRELIN and Regional index pages are recognised. For anything else, including null,
        /// the page stays where it is.
        /// </summary>
        public void Handle()
        {
            if (GlobalValues.PaymentSystemIndexPage!=null)
            {
                // The stored page is used only to learn its type; a new index page comes from the
                // matching factory.
                if (GlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance( Application);
                if (GlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }    
}

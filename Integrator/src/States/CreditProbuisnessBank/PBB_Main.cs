/*
 * Entry banner state for the bank credit flow. Inicialize remembers the previous page in
 * PBBGlobalValues once. The Payment button starts the flow at PBB_Name, and the return button or
 * the IAutoRefresh Handle go back to a new index page that matches the remembered origin.
 */
using System;
using Pages.Banner;
using Pages.Banner.ProBuisnessBank.Helpers;
using Pages.Banner.ProBuisnessBank;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_Main : BasePageType<MainPage>, IAutoRefresh
    {
        public PBB_Main(App app) : base(app)
        {
            Page = new Pages.Banner.ProBuisnessBank.MainPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        /// <summary>
        /// The two checks are independent ifs; a single button value can match at most one of them,
        /// and other values do nothing.
        /// </summary>
        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.ReturnPayment)
                Handle();

            if (obj == ControlButton.Payment )
                Application.CurrentPageType = new Integrator.States.CreditProbuisnessBank.PBB_Name(Application);
        }

        public override void Inicialize()
        {
            // Only the first visit stores the origin; later visits keep that first value, so
            // Handle returns to where the flow started.
            if (PBBGlobalValues.PaymentSystemIndexPage == null)
                PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh

        public int TimeOnPage
        {
            // TimeOnPage is 15, the same as on the confirmation page of the other credit flow.
            get { return 15; }
        }

        /// <summary>
        /// Only VELRELIN and Regional index origins are handled. Any other origin leaves the customer
        /// on this page.
        /// </summary>
        public void Handle()
        {
            if (PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);

                if (PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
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

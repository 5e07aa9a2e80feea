/*
 * Confirmation banner state for the credit flow. On first use it records the page the customer
 * came from in GlobalValues. The return button and the IAutoRefresh Handle then send the customer
 * back to a fresh index page of the theme that origin belongs to.
 */
using System;
using Pages.Banner.DalriBex;
using Pages.Banner;
using Pages.Banner.DalriBex.Helpers;

namespace Integrator.States.CreditDalriBex
{
    public class SYVONO_Confirm : BasePageType<ConfirmPage>, IAutoRefresh
    {
        public SYVONO_Confirm(App app) : base(app) 
        { 
            Page = new Pages.Banner.DalriBex.ConfirmPage();
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.ReturnPayment)
                Handle();
        }

        public override void Inicialize()
        {
            // The origin is set only while it is empty, so the first entry into the flow keeps its
            // origin across later pages.
            if (GlobalValues.PaymentSystemIndexPage == null)
                GlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh

        public int TimeOnPage
        {
            get { return 15; }
        }

        public void Handle()
        {
            // Origins other than VELRELIN_Index or Regional_Index leave CurrentPageType unchanged.
            if (GlobalValues.PaymentSystemIndexPage != null)
            {
                if (GlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);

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

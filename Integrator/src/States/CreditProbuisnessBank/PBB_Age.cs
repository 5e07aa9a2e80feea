/*
 * Routes AgePage's control buttons: Add opens PBB_Name and Cancel opens PBB_Stage. Inicialize
 * stores Application.PreviewPageType in a shared global only when it is empty. After the page's
 * TimeOnPage of 90, Handle uses that stored page to return to a VELRELIN or Regional index, and
 * MayBeRefresh always allows the refresh.
 */
namespace Integrator.States.CreditProbuisnessBank
{
    using System;
    using Pages.Banner.ProBuisnessBank;

    public class PBB_Age : BasePageType<AgePage>, IAutoRefresh
    {
        public PBB_Age(App app)
            : base(app)
        {
            Page = new AgePage();
            Page.onControlButtonClick += new Action<Pages.Banner.ProBuisnessBank.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
        {
            // These are two separate checks, but one button value can match at most one of them.
            // Any other button does nothing.
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Add)
            {
                Application.CurrentPageType = new PBB_Name(Application);
            }
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Cancel)
            {
                Application.CurrentPageType = new PBB_Stage(Application);
            }
        }

        public override void Inicialize()
        {
            // A page already saved by an earlier page of this flow is kept, so the return target
            // is the page that first opened the flow.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional are handled. With any other saved page, or none, the screen
            // does not change.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        #endregion

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            // Always true, unlike Promo_Page, where this depends on RefreshIsNeed.
            get { return true; }
        }

        #endregion

    }
}

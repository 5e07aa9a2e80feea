/*
 * Age question page of the HomeCreditBank banner flow: Cancel goes back to the name page and
 * Submit moves on to the debt page. Inicialize records the previous page as the flow's origin in
 * HCBGlobalValues only when none is stored yet. Handle then returns to the VELRELIN or Regional
 * index according to that stored origin. The page reports a time on page of 90 and allows auto
 * refresh.
 */
using System;
using UI;
using System.Windows.Controls;
using Pages.Banner.HomeCreditBank;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_Age : BasePageType<AgePage>, IAutoRefresh
    {
        public HCB_Age(App app)
            : base(app)
        {
            Page = new AgePage();
            Page.onControlButtonClick += new Action<Pages.Banner.HomeCreditBank.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(Pages.Banner.HomeCreditBank.Helpers.ControlButton obj)
        {
            if (obj == Pages.Banner.HomeCreditBank.Helpers.ControlButton.CancelButton)
            {
                Application.CurrentPageType = new HCB_Name(Application);
            }
            if (obj == Pages.Banner.HomeCreditBank.Helpers.ControlButton.SubmitButton)
            {
                Application.CurrentPageType = new HCB_Debt(Application);
            }
        }

        public override void Inicialize()
        {
            // An existing value is kept, so re-entering this page later in the flow does not
            // replace the origin with whatever page came just before it.
            if (Pages.Banner.HomeCreditBank.Helpers.HCBGlobalValues.PaymentSystemIndexPage == null)
            {
                Pages.Banner.HomeCreditBank.Helpers.HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }
        public int TimeOnPage
        {
            get
            {
                return 90;
            }
        }

        public void Handle()
        {
            // A null origin makes Handle do nothing, and so does an origin that is neither
            // VELRELIN_Index nor Regional_Index.
            if (Pages.Banner.HomeCreditBank.Helpers.HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (Pages.Banner.HomeCreditBank.Helpers.HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (Pages.Banner.HomeCreditBank.Helpers.HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}

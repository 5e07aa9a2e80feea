/*
 * Drives the debt page of the Home Credit flow. The left and right buttons move to the age and
 * phone pages. Inicialize remembers the page the flow started from, and Handle uses that
 * remembered page to return through the matching index factory.
 */
using ClientServer;
using Pages;
using Pages.Banner;
using Pages.Banner.HomeCreditBank;
using Pages.Banner.HomeCreditBank.Helpers;
using pelranix;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_Debt : BasePageType<DebtPage>, IAutoRefresh
    {
        public HCB_Debt(App app)
            : base(app)
        {
            Page = new DebtPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(ControlButton obj)
        { 
        if (obj == ControlButton.Left)
            {
                // No button on this page calls Handle, so leaving it by button always goes forward
                // to another step of the flow.
                Application.CurrentPageType = new HCB_Age(Application);
            }

            if (obj == ControlButton.Right)
            {
                Application.CurrentPageType = new HCB_Phone(Application);
            }
        }

        public override void Inicialize()
        {
            if (HCBGlobalValues.PaymentSystemIndexPage == null)
            {
                // The origin is set only while it is null, so re-entering this page later in the
                // flow keeps the first recorded origin.
                HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        /// <summary>
        /// Leaves the page unchanged when the origin is neither an VELRELIN nor a Regional index.
        /// </summary>
        public void Handle()
        {
            // With no remembered origin, Handle does nothing and the current page stays.
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    // The factory supplies the page to show, so the remembered object itself is
                    // never put back on screen.
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

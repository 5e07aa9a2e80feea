/*
 * Phone page of the ProBuisnessBank credit banner. The Age button opens PBB_Stage and the Phone
 * button opens PBB_PrePayment. On the first entry into the banner flow, Inicialize records the
 * page the user came from in the static PBBGlobalValues.PaymentSystemIndexPage, which PBB_Stage
 * shares. Handle uses that record to return to the matching VELRELIN or Regional index.
 */
using Pages.VELRELIN;
using pelranix;
using Pages.Banner.ProBuisnessBank;
using Pages.Banner.ProBuisnessBank.Helpers;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_Phone : BasePageType<Pages.Banner.ProBuisnessBank.PhonePage>, IAutoRefresh
    {
        public PBB_Phone(App app) : base(app)
        {
            Page = new Pages.Banner.ProBuisnessBank.PhonePage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        /// <summary>
        /// The two checks are independent. A value that is neither Age nor Phone leaves the page
        /// unchanged.
        /// </summary>
        private void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
        {
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Age)
            {
                Application.CurrentPageType = new PBB_Stage(Application);
            }
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Phone)
            {
                Application.CurrentPageType = new PBB_PrePayment(Application);
            }
        }

        public override void Inicialize()
        {
            // The value is set only while empty, so the first banner page opened keeps the real
            // origin; otherwise a later page would record the previous banner page. Neither this
            // class nor PBB_Stage clears it.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        public int TimeOnPage
        {
            get { return 90; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional index pages are recognised. With any other saved page, or
            // none, the current page stays.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                // The user goes to a new index from the matching factory, not to the stored page
                // object; the stored value only selects the theme.
                if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);


                if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

    }
}

/*
 * Stage page of the ProBuisnessBank credit banner, reached from PBB_Phone through its Age button.
 * Here Age leads on to PBB_Age and Phone leads back to PBB_Phone. Inicialize records the page that
 * started the banner flow in the static PBBGlobalValues.PaymentSystemIndexPage, but only if no
 * earlier page did. Handle reads that record to return to a new VELRELIN or Regional index.
 */
using Pages.VELRELIN;
using pelranix;
using Pages.Banner.ProBuisnessBank;
using Pages.Banner.ProBuisnessBank.Helpers;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_Stage : BasePageType<Pages.Banner.ProBuisnessBank.StagePage>, IAutoRefresh
    {
        public PBB_Stage(App app) : base(app)
        {
            Page = new Pages.Banner.ProBuisnessBank.StagePage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
        {
            // Age goes on to PBB_Age and Phone back to PBB_Phone. Other values do nothing.
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Age)
            {
                Application.CurrentPageType = new PBB_Age(Application);
            }
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Phone)
            {
                Application.CurrentPageType = new PBB_Phone(Application);
            }
        }

        public override void Inicialize()
        {
            // PBB_Phone and this page lead to each other, so PreviewPageType can be the other
            // banner page. Keeping the first value lets Handle still find a VELRELIN or Regional
            // index.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        public int TimeOnPage
        {
            // Same value as PBB_Phone: 90.
            get { return 90; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional index pages are recognised. With any other saved page, or
            // none, the current page stays.
            if (Pages.Banner.ProBuisnessBank.Helpers.PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                // The factory builds a new index page; the saved object only tells which theme to
                // return to.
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

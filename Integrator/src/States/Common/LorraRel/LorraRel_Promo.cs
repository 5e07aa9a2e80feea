/*
 * Promo start page for the LorraRel flow. The constructor creates the page itself and wires five
 * buttons: Next opens the offer, Pay and Register open LorraRel_EnterNumber in payment or
 * registration mode, Login opens phone login, and Back does the same as timeout. Handle picks the
 * index page of the current theme. The validator and coin acceptor are turned off once the page
 * has loaded.
 */
using Logs = pelranix.Logs;
using DataTransferObjects;
using Pages.CommonPages.LorraRel;
using pelranix;

namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_Promo : BasePageType<Pages.CommonPages.LorraRel.Promo>, IAutoRefresh
    {
        public LorraRel_Promo(App app) : base(app)
        {
            Page = new Pages.CommonPages.LorraRel.Promo();
            Page.onBackButtonClick += Page_onBackButtonClick;
            Page.onNextButtonClick += Page_onNextButtonClick;
            Page.onPayButtonClick += Page_onPayButtonClick;
            Page.onRegisterButtonClick += Page_onRegisterButtonClick;
            Page.onLoginButtonClick += Page_onLoginButtonClick;
        }

        void Page_onBackButtonClick()
        {
            Handle();
        }

        void Page_onNextButtonClick()
        {
            Application.CurrentPageType = new LorraRel_Offer(Application);
        }

        void Page_onPayButtonClick()
        {
            // When LorraRelIsBan is set, Pay shows an information page instead of the entry page;
            // Register and Login do not check this flag.
            if (Application.LorraRelIsBan)
            {
                Application.CurrentPageType = new LorraRel_Information(Application, "В настоящее время провайдер LorraRel недоступен!");
            }
            else
            {
                Application.CurrentPageType = new LorraRel_EnterNumber(Application, true);
            }
        }

        void Page_onRegisterButtonClick()
        {
            Application.CurrentPageType = new LorraRel_EnterNumber(Application, false);
        }

        void Page_onLoginButtonClick()
        {
            Application.CurrentPageType = new LorraRel_LoginPhone(Application);
        }

        /// <summary>
        /// Left empty, so no base initialisation runs for this page.
        /// </summary>
        public override void Inicialize()
        {
        }

        public override void DownloadComplete()
        {
            base.DownloadComplete();
            Application.DesactivateValidator();
            Application.DesactivateCoinAcceptor();
        }

        #region IAutoRefreshPage Members

        public int TimeOnPage
        {
            // A fixed 60, in the units IAutoRefresh uses for time on page.
            get { return 60; }
        }

        public void Handle()
        {
            // Each theme is tested in turn by a separate if statement; a theme outside these six
            // leaves the current page unchanged.
            if (Application.UIDataLayerManager.CurrentTheme == Theme.VELRELIN)
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Regional)
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.NorteRia)
            {
                Application.CurrentPageType = new NorteRia_Main(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Tour)
            {
                Application.CurrentPageType = new Integrator.States.TourTheme.TourTheme_Index(Application);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Plat)
            {
                Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, true);
            }

            if (Application.UIDataLayerManager.CurrentTheme == Theme.Tele2Russia)
            {
                Application.CurrentPageType = new Integrator.States.TelephoneRU.TelephoneRU_Index(Application);
            }
        }

        #endregion

        #region IAutoRefresh Members

        public bool MayBeRefresh
        {
            get
            {
                // Refresh is always allowed here.
                return true;
            }
        }

        #endregion
    }
}

/*
 * Shows the LorraRel offer screen, building its own Offer page in the constructor. Both subscribed
 * buttons and the default action go to LorraRel_Promo. As an IAutoRefresh page it reports a fixed
 * time of 60 and always allows refresh.
 */
using System;
using Pages.CommonPages.LorraRel;
using pelranix.LorraRel;

namespace Integrator.States.Common.LorraRel
{
    /// <summary>
    /// LorraRel offer screen. Back and center buttons both lead to the promo screen.
    /// </summary>
    public class LorraRel_Offer : BasePageType<Offer>, IAutoRefresh
    {
        public LorraRel_Offer(App app)
            : base(app)
        {
            Page = new Offer();
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
            Page.onCenterButtonClick += new Action(Page_onCenterButtonClick);
        }

        private void Page_onBackButtonClick()
        {
            Handle();
        }

        private void Page_onNextButtonClick()
        {
            Handle();
        }

        private void Page_onCenterButtonClick()
        {
            Handle();
        }

        /// <summary>
        /// Empty and does not call the base Inicialize, so no setup runs when the page is shown.
        /// </summary>
        public override void Inicialize()
        {

        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new LorraRel_Promo(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

/*
 * Shows a message page whose text is passed in at construction. Pressing the center button, or the
 * auto-refresh timeout after 60 seconds, calls Handle, which always moves to the LorraRel promo
 * page.
 */
using Pages.CommonPages.LorraRel;


namespace Integrator.States.Common.LorraRel
{
    public class LorraRel_Information : BasePageType<InformationPage>, IAutoRefresh
    {
        public LorraRel_Information(App app, string title)
            : base(app)
        {
            Page = new InformationPage();
            Page.onCenterButtonClick += Page_onCenterButtonClick;

            // The title argument becomes the page's body text.
            Page.TextOnNotEnablePage = title;
        }

        void Page_onCenterButtonClick()
        {
            Handle();
        }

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

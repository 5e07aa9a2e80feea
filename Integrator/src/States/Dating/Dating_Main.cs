/*
 * Main page of the dating banner. Its Back button calls Handle, and MyData and Instruction open
 * their own pages. Inicialize stores the page that led here in the static
 * DatingGlobalValues.PaymentSystemIndexPage when nothing is stored yet. Handle uses that value to
 * return to a new VELRELIN or Regional index page. TimeOnPage reports 15 and refresh is allowed.
 */
using Pages.VELRELIN;
using pelranix;
using Pages.Banner.Dating;
using Pages.Banner.Dating.Helpers;

namespace Integrator.States.Dating
{
    public class Dating_Main : BasePageType<Pages.Banner.Dating.MainPage>, IAutoRefresh
    {
        public Dating_Main(App app) : base(app)
        {
            Page = new Pages.Banner.Dating.MainPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(Pages.Banner.Dating.Helpers.ControlButton obj)
        {
            // Back takes the same path as Handle, so both return to the stored index. Values
            // outside these three cases do nothing.
            switch (obj)
            {
                case Pages.Banner.Dating.Helpers.ControlButton.BackButton:
                    Handle();
                    break;
                case Pages.Banner.Dating.Helpers.ControlButton.MyData:
                    Application.CurrentPageType = new Dating_MyData(Application);
                    break;
                case Pages.Banner.Dating.Helpers.ControlButton.Instruction:
                    Application.CurrentPageType = new Dating_Instruction(Application);
                    break;
            }
        }

        public override void Inicialize()
        {
            // Only the first value is kept, so a later visit to this page does not replace the
            // stored origin with whatever page came before it.
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage == null)
                Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        public int TimeOnPage
        {
            get { return 15; }
        }

        public void Handle()
        {
            // Only VELRELIN and Regional index pages are recognised. With any other saved page, or
            // none, Handle leaves the current page unchanged.
            if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage != null)
            {
                // DatingGlobalValues is separate from PBBGlobalValues, so each banner keeps its
                // own origin. The stored object only chooses which factory builds the new index.
                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                

                if (Pages.Banner.Dating.Helpers.DatingGlobalValues.PaymentSystemIndexPage is Regional_Index)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }

    }
}

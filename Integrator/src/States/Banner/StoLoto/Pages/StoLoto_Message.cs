/*
 * Message screen for the StoLoto banner that shows the text it is given. The Menu button opens a
 * new StoLoto_Main. Any other control button, or auto-refresh, calls Handle, which returns to the
 * index of the theme recorded in SLGlobalValues.PaymentSystemIndexPage.
 */
using Pages.Banner.StoLoto;
using Pages.Banner.StoLoto.Helpers;
namespace Integrator.States.Banner.StoLoto.Pages
{
    public class StoLoto_Message : BasePageType<global::Pages.Banner.StoLoto.StoLoto_MessagePage>, IAutoRefresh
    {
        public StoLoto_Message(App app, string message)
            : base(app)
        {
            Page = new global::Pages.Banner.StoLoto.StoLoto_MessagePage(message);
            Page.onControlButtonClick += Page_onControlButtonClick;
        }
        /// <summary>
        /// This page does not record an origin, so Handle reads whatever value SLGlobalValues
        /// already holds.
        /// </summary>
        public override void Inicialize()
        {

        }
        private void Page_onControlButtonClick(global::Pages.Banner.StoLoto.Helpers.SLControlButton obj)
        {
            SLControlButton button = (SLControlButton)obj;
            switch (button)
            {
                case SLControlButton.Menu:
                    Application.CurrentPageType = new StoLoto_Main(Application);
                    break;
                // Every button other than Menu leaves through Handle, the same path as a timeout.
                default:
                    Handle();
                    break;
            }
        }
        public int TimeOnPage
        {
            get { return 45; }
        }
        public void Handle()
        {
            // Any VELRELIN screen counts as the origin, not only the index, and all of them return to
            // the VELRELIN index.
            if (global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages
               )
            {
                Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
            }
            // A null origin fails every is check, so it leaves the page in place, as does an
            // origin of any other type.
            if (global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                global::Pages.Banner.StoLoto.Helpers.SLGlobalValues.PaymentSystemIndexPage is Regional_Pages
                )
            {
                Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

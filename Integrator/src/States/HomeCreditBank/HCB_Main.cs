/*
 * Menu page with two buttons: Home returns through Handle to the index page remembered on the
 * first Inicialize, and Personal opens the name-entry page. Handle picks the index factory by the
 * remembered page's type.
 */
using System.Windows.Controls;
using Pages.Banner.HomeCreditBank;
using Pages.Banner.HomeCreditBank.Helpers;
using ClientServer;
using pelranix;

namespace Integrator.States.HomeCreditBank
{
    public class HCB_Main : BasePageType<MainPage>, IAutoRefresh
    {
        public HCB_Main(App app)
            : base(app)
        {
            Page = new MainPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            // The two checks run independently; any other button does nothing.
            if (obj == ControlButton.Home)
            {
                Handle();
            }
            if (obj == ControlButton.Personal)
            {
                Application.CurrentPageType = new HCB_Name(Application);
            }
        }

        public override void Inicialize()
        {
            // Only the first visit stores the previous page; later visits keep it, so Home keeps
            // returning to the same index.
            if (HCBGlobalValues.PaymentSystemIndexPage == null)
                HCBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members
        public int TimeOnPage
        {
            get { return 15; }
        }
        #endregion

        /// <summary>
        /// Navigates only when the stored page is an VELRELIN_Index or Regional_Index; when it is null
        /// or of another type, the page stays.
        /// </summary>
        public void Handle()
        {
            if (HCBGlobalValues.PaymentSystemIndexPage != null)
            {
                // Only the two index types match here; unlike the lottery menu's Handle, the Main
                // and Pages types are not accepted.
                if (HCBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (HCBGlobalValues.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}

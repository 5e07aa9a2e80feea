/*
 * Name step of the PBB credit flow, reporting an auto-refresh time of 90. Esc goes to PBB_Main and
 * Next goes to PBB_Age. Inicialize stores the page type shown before this one in the shared
 * PBBGlobalValues, and Handle uses that stored page to return to the VELRELIN or Regional index.
 */
using System;
using System.Windows.Threading;
using Pages.Banner.ProBuisnessBank.Helpers;

namespace Integrator.States.CreditProbuisnessBank
{
    public class PBB_Name : BasePageType<Pages.Banner.ProBuisnessBank.NamePage>, IAutoRefresh
    {
        public PBB_Name(App app) : base(app)
        {
            this.Page = new Pages.Banner.ProBuisnessBank.NamePage();
            Page.onControlButtonClick += new Action<Pages.Banner.ProBuisnessBank.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(Pages.Banner.ProBuisnessBank.Helpers.ControlButton obj)
        {
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Esc)
                Application.CurrentPageType = new PBB_Main(Application);
            if (obj == Pages.Banner.ProBuisnessBank.Helpers.ControlButton.Next)
                Application.CurrentPageType = new PBB_Age(Application);
        }

        public override void Inicialize()
        {
            // The value is set only while it is empty, so later visits keep the page recorded
            // first.
            if (PBBGlobalValues.PaymentSystemIndexPage == null)
            {
                PBBGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            get { return 90; }
        }

        /// <summary>
        /// If nothing is stored, or the stored page is neither index type, Handle leaves the
        /// current page unchanged.
        /// </summary>
        public void Handle()
        {
            if (PBBGlobalValues.PaymentSystemIndexPage != null)
            {
                if (PBBGlobalValues.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                if (PBBGlobalValues.PaymentSystemIndexPage is Regional_Index)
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

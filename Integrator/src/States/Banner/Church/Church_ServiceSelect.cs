/*
 * First screen of the church donation flow. Constructing it blanks the shared service, phone and
 * names values, and Inicialize records the page the flow was entered from. The Left button calls
 * Handle, which returns to the VELRELIN or Regional index, depending on which group that recorded
 * origin page belongs to. The Right button moves on to the phone step. TimeOnPage and MayBeRefresh
 * supply this page's IAutoRefresh settings.
 */
using System;
using Pages;
using Pages.Banner;
using Pages.Banner.Church;
using Pages.Banner.Church.Helpers;
using pelranix;

namespace Integrator.States.Banner.Church
{
    public class Church_ServiceSelect : BasePageType<ServiceSelectPage>, IAutoRefresh
    {
        public Church_ServiceSelect(App app)
            : base(app)
        {
            // Clears the previous donation's values so a new flow never inherits them.
            ChurchGlobalValues.ServiceID = String.Empty;
            ChurchGlobalValues.Phone = String.Empty;
            ChurchGlobalValues.Names = String.Empty;

            Page = new ServiceSelectPage();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            // Left reuses Handle, so it returns to the same place as any other call of Handle.
            if (obj == ControlButton.Left)
            {
                Handle();
            }

            if (obj == ControlButton.Right)
            {
                // Right moves on to the phone step; the shared values cleared in the constructor
                // are filled by the later steps.
                Application.CurrentPageType = new Church_Phone(Application);
            }
        }

        public override void Inicialize()
        {
            // Origin is captured only once per flow, so returning from later screens keeps the
            // first home.
            if (ChurchGlobalValues.PaymentSystemIndexPage == null)
            {
                ChurchGlobalValues.PaymentSystemIndexPage = Application.PreviewPageType;
            }
        }

        public int TimeOnPage
        {
            get { return 40; }
        }

        public void Handle()
        {
            // With no recorded origin, or an origin outside both groups, Handle leaves the current
            // page unchanged.
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                // Any VELRELIN screen as origin returns to the VELRELIN index; Regional screens likewise
                // go to the Regional index.
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }

                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider ||
                    ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                {
                    // A page cannot match both type groups, so at most one of the two assignments
                    // runs.
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
                }
            }
        }

        public bool MayBeRefresh
        {
            // Always true, so this page always agrees to be refreshed.
            get { return true; }
        }
    }
}

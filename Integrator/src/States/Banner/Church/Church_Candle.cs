/*
 * Church candle screen in the banner flow. Previous goes back to the phone step and Next goes on
 * to sum entry. Handle returns to the index of whichever skin the flow started from, as recorded
 * in ChurchGlobalValues.PaymentSystemIndexPage.
 */
using System;

using Pages.Banner.Church;
using Pages.Banner.Church.Helpers;

namespace Integrator.States.Banner.Church
{
    public class Church_Candle : BasePageType<CandlePage>, IAutoRefresh
    {
        public Church_Candle(App app, bool isAlive) : base(app)
        {
            // isAlive is only forwarded to CandlePage; this state does not read it.
            Page = new CandlePage(isAlive);
            Page.onControlButtonClick += new Action<ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(ControlButton obj)
        {
            if (obj == ControlButton.Previous)
            {
                Application.CurrentPageType = new Church_Phone(Application);
            }
            if (obj == ControlButton.Next)
            {
                Application.CurrentPageType = new Church_EnterSumm(Application);
            }
        }
        public override void Inicialize()
        {
        }
        public int TimeOnPage
        {
            get
            {
                return 90;
            }
        }
        public void Handle()
        {
            // With no recorded index page, Handle does nothing and the candle screen stays
            // current.
            if (ChurchGlobalValues.PaymentSystemIndexPage != null)
            {
                // Each check tests the runtime type with is, so subclasses of these states also
                // match.
                if (ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Index 
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Main 
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_PagesFindProvider
                    || ChurchGlobalValues.PaymentSystemIndexPage is VELRELIN_Pages)
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                
                // Only the listed Regional types are matched here; a recorded page from neither
                // list leaves the current page unchanged.
                if (ChurchGlobalValues.PaymentSystemIndexPage is Regional_Index 
                    || ChurchGlobalValues.PaymentSystemIndexPage is Regional_Main 
                    || ChurchGlobalValues.PaymentSystemIndexPage is Regional_PagesFindProvider 
                    || ChurchGlobalValues.PaymentSystemIndexPage is Regional_Pages)
                    Application.CurrentPageType = Regional_IndexFactory.GetInstance(Application);
            }
        }
        public bool MayBeRefresh
        {
            get
            {
                return true;
            }
        }
    }
}

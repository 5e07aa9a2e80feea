/*
 * The constructor subscribes to the page's pay event. Control buttons are filtered: three index
 * buttons are ignored and the cell button opens TM mobile number entry. Handle swaps in a fresh
 * instance of this screen.
 */
using System;
using UI;

namespace Integrator.States.TMPostTheme
{
    /// <summary>
    /// TM-themed start screen. The pay button opens the VELRELIN main page.
    /// </summary>
    public class TMPostTheme_Index : BaseIndexPageType<Pages.TMPostTheme.Index>
    {
        public TMPostTheme_Index(App app) : base(app)
        {
            Page.onPayButtonClick += Page_onPayButtonClick;
        }

        protected virtual void Page_onPayButtonClick()
        {
            Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
        }

        public override void Handle()
        {
            // Handle rebuilds the page only while this screen is still current; from any other
            // page it does nothing.
            if (Application.CurrentPageType is TMPostTheme_Index)
            {
                Application.CurrentPageType = new TMPostTheme_Index(Application);
            }
        }

        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
            if (obj is TMControlButton)
            {
                if (obj is TMControlButton_IndexOffer ||
                    obj is TMControlButton_IndexPrintCheckDuplicate ||
                    obj is TMControlButton_IndexFindProvider)
                {
                    // These three buttons are ignored, and TM buttons other than TMCell do nothing
                    // either.
                    return;
                }
                if (obj is TMControlButton_TMCell)
                {
                    Application.CurrentPageType = new TM_EnterMobileNumber(Application);
                }
            }
        }
    }
}

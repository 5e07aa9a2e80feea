/*
 * Start page for the RenneBex flow. The constructor binds the page's three buttons: getting money
 * opens RenneBex_Login, services open the VELRELIN main page from its factory, and registration
 * opens RenneBex_Register. Each handler is virtual, so a derived page can reroute it. The VELRELIN
 * offer control button opens the offer page.
 */
using System;
using System.Timers;
using System.Windows;
using pelranix;
using ClientServer;
using Integrator.States;
using Pages.RenneBex;
using UI;

namespace Integrator
{
    /// <summary>
    /// RenneBex start page with buttons for getting money, services and registration.
    /// </summary>
    public class RenneBex_Index : BaseIndexPageType<Pages.RenneBex.Index>
    {
        public RenneBex_Index(App app)
            : base(app)
        {
            Page.onGetMoneyButtonClick += new Action(Page_onGetMoneyButtonClick);
            Page.onServiceButtonClick += new Action(Page_onServiceButtonClick);
            Page.onRegisterButtonClick += new Action(Page_onRegisterButtonClick);
        }

        protected virtual void Page_onGetMoneyButtonClick()
        {
            Application.CurrentPageType = new RenneBex_Login(Application);
        }

        protected virtual void Page_onServiceButtonClick()
        {
            Application.CurrentPageType = VELRELIN_MainFactory.GetInstance(Application);
        }

        protected virtual void Page_onRegisterButtonClick()
        {
            Application.CurrentPageType = new RenneBex_Register(Application);
        }

        public override void Handle()
        {
            // Acts only while this start page is still current, replacing it with a fresh
            // RenneBex_Index; if another page has taken over, Handle does nothing.
            if (Application.CurrentPageType is RenneBex_Index)
            {
                Application.CurrentPageType = new RenneBex_Index(Application);
            }
        }

        protected override void iiPage_onControlButtonClick(ControlButton obj)
        {
            if (obj is VELRELINControlButton)
            {
                // The offer control button opens the VELRELIN offer page.
                if (obj is VELRELINControlButton_IndexOffer)
                {
                    Application.CurrentPageType = new VELRELIN_OfferPage(Application);
                }
            }
        }
    }
}

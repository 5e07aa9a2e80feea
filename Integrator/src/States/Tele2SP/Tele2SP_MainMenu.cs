/*
 * Routes MainMenu's control buttons to the choice-number, services, tariffs and modem-info pages.
 * Cancel and the auto-refresh timeout both go back to the index of the flow that opened the menu.
 * Inicialize stores Application.PreviewPageType in a shared global only when it is empty. Handle
 * reads that page and knows the VELRELIN, Regional, Plat and NorteRia pages. The page reports a
 * TimeOnPage of 60.
 */
namespace Integrator.States.Tele2SP
{
    using System;
    using Pages.Tele2SP;


    public class Tele2SP_MainMenu : BasePageType<MainMenu>, IAutoRefresh
    {
        public Tele2SP_MainMenu(App app)
            : base(app)
        {
            Page = new MainMenu();
            Page.onControlButtonClick += new Action<Pages.Tele2SP.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        private void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            // Cancel reuses Handle, so it goes where the timeout goes. With nothing saved, Cancel
            // leaves the menu on screen.
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Cancel)
            {
                Handle();
            }
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Add)
            {
                Application.CurrentPageType = new Tele2SP_ChoiceNumber(Application);
            }
            // The buttons map to pages as written here: Reprint opens the services page, Keyboard
            // the tariffs page, and AddDevice the modem info page.
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Reprint)
            {
                Application.CurrentPageType = new Tele2SP_Services(Application);
            }
            if (obj == Pages.Tele2SP.Helpers.ControlButton.Keyboard)
            {
                Application.CurrentPageType = new Tele2SP_Tariffs(Application);
            }
            if (obj == Pages.Tele2SP.Helpers.ControlButton.AddDevice)
            {
                Application.CurrentPageType = new Tele2SP_ModemInfo(Application);
            }
        }

        public override void Inicialize()
        {
            if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage == null)
                Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage = Application.PreviewPageType;
        }

        #region IAutoRefresh Members

        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            // Only the four page types checked below are handled. A saved page of any other type
            // leaves the screen as it is.
            if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage != null)
            {
                if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage is VELRELIN_Index)
                {
                    Application.CurrentPageType = VELRELIN_IndexFactory.GetInstance(Application);
                }
                // The Regional index is created directly here, while VELRELIN and Plat go through
                // their factories.
                if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage is Regional_Index)
                {
                    Application.CurrentPageType = new Regional_Index(Application);
                }
                if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage is Plat_Main)
                {
                    // The Plat factory gets false here, while the Plat pages' own Menu, Back and
                    // zero-sum paths pass true.
                    Application.CurrentPageType = Plat_MainFactory.GetInstance(Application, false);
                }
                if (Pages.Tele2SP.Helpers.GlobalValuesTele2SP.PaymentSystemIndexPage is NorteRia_Main)
                {
                    Application.CurrentPageType = new NorteRia_Main(Application);
                }
            }
        }

        #endregion

        #region IAutoRefresh Members


        public bool MayBeRefresh
        {
            get { return true; }
        }

        #endregion
    }
}

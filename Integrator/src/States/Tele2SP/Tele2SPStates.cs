/*
 * Two page states for the Tele2SP flow. The offer screen leads to number choice, and the
 * number-entry screen leads on to sum entry. Both return to Tele2SP_MainMenu from Handle, use 60
 * for TimeOnPage, and navigate by assigning Application.CurrentPageType from page button events.
 */
using System;

namespace Integrator.States.Tele2SP
{
    public class Tele2SP_Offer : BasePageType<Pages.Tele2SP.Offer>, IAutoRefresh
    {
        public Tele2SP_Offer(App app)
            : base(app)
        {
            Page = new Pages.Tele2SP.Offer();
            Page.onControlButtonClick += new Action<Pages.Tele2SP.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            // Only the accept button is handled; other buttons leave the page as it is.
            if (obj == Pages.Tele2SP.Helpers.ControlButton.btnAccept)
            {
                Application.CurrentPageType = new Tele2SP_ChoiceNumber(Application);
            }
        }


        /// <summary>
        /// No setup is needed, because the button handler is attached in the constructor.
        /// </summary>
        public override void Inicialize()
        {
        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new Tele2SP_MainMenu(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }

    public class Tele2SP_EnterNumber : BasePageType<Pages.Tele2SP.EnterNumber>, IAutoRefresh
    {
        public Tele2SP_EnterNumber(App app) : base(app)
        {
            Page = new Pages.Tele2SP.EnterNumber();
            Page.onControlButtonClick += new Action<Pages.Tele2SP.Helpers.ControlButton>(Page_onControlButtonClick);
        }

        void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            if (obj == Pages.Tele2SP.Helpers.ControlButton.btnBack)
            {
                Application.CurrentPageType = new Tele2SP_ChoiceNumber(Application);
            }
            // Next moves on only when the page reports its Next button active, while Back always
            // works.
            if ((obj == Pages.Tele2SP.Helpers.ControlButton.btnNext) && (Page.IsNextButtonActive))
            {
                Application.CurrentPageType = new TELE2SP_EnterSumm(Application);
            }
        }


        public override void Inicialize()
        {
        }

        public override void BeforeNavigateOnNextPage()
        {
            // Copies the entered number to the static GlobalValuesTele2SP.AccountNumber, so it
            // outlives this page.
            Pages.Tele2SP.Helpers.GlobalValuesTele2SP.AccountNumber = Page.AccountNumber;
        }

        public int TimeOnPage
        {
            get { return 60; }
        }

        public void Handle()
        {
            Application.CurrentPageType = new Tele2SP_MainMenu(Application);
        }

        public bool MayBeRefresh
        {
            get { return true; }
        }
    }
}

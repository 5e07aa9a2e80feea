/*
 * Two Tele2SP screens. Services can only go back, and ChoiceNumber can go back, on to number
 * entry, or to the offer page. Both return to a new Tele2SP_MainMenu on timeout through Handle.
 * Before ChoiceNumber navigates on, it copies the total, a fixed service id and the chosen number
 * into the static GlobalValuesTele2SP for the following screens.
 */
using Pages.Tele2SP;
using Pages.VELRELIN;
using Pages.Tele2SP.Helpers;
namespace Integrator.States.Tele2SP
{
    public class Tele2SP_Services : BasePageType<Services>, IAutoRefresh
    {
        public Tele2SP_Services(App app) : base(app)
        {
            Page = new Services();
            Page.onControlButtonClick += Page_onControlButtonClick;
        }
        private void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            // Back is the only button this screen handles.
            if (obj == ControlButton.Back)            
                Application.CurrentPageType = new Tele2SP_MainMenu(Application);          
        }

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


    public class Tele2SP_ChoiceNumber : BasePageType<ChoiceNumber>, IAutoRefresh
    {
        public Tele2SP_ChoiceNumber(App app)
            : base(app)
        {
            Page = new ChoiceNumber();
            Page.onControlButtonClick += Page_onControlButtonClick;            
        }

        private void Page_onControlButtonClick(Pages.Tele2SP.Helpers.ControlButton obj)
        {
            if (obj == ControlButton.Back)
                Application.CurrentPageType = new Tele2SP_MainMenu(Application);
            // Next is ignored while the page reports its Next button as inactive.
            if (obj == ControlButton.Next && Page.NextButtonIsActive)
                Application.CurrentPageType = new Tele2SP_EnterNumber(Application);            
            if(obj == ControlButton.AboutOffer)
                Application.CurrentPageType = new Tele2SP_Offer(Application);
        }
        public override void Inicialize()
        {
        }
        public override void BeforeNavigateOnNextPage()
        {
            // The total is cast to decimal and stored together with the fixed service id "1011"
            // and the page's number info. Later Tele2SP screens read these static values instead
            // of this page.
            GlobalValuesTele2SP.SummToPay = (decimal)Page.TotalSumm;
            GlobalValuesTele2SP.ServiceId = "1011";
            GlobalValuesTele2SP.ServiceAccountNumber = Page.NumberInfo;          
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

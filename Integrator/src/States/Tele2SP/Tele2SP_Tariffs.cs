/*
 * Tele2 self-service tariffs page. Only the BACK control button and the timeout are handled, and
 * both open a new Tele2SP_MainMenu; any other button value is ignored.
 */
#region

using Pages.Tele2SP.Helpers;
using pelranix;

#endregion

namespace Integrator.States.Tele2SP
{
    public class Tele2SP_Tariffs : BasePageType<Pages.Tele2SP.Tariffs>, IAutoRefresh
    {
        public Tele2SP_Tariffs(App app)
            : base(app)
        {
            Page = new Pages.Tele2SP.Tariffs();
            // The handler is attached in the constructor because Inicialize is left empty here.
            Page.onControlButtonClick += Page_onControlButtonClick;
        }

        private void Page_onControlButtonClick(ControlButton obj)
        {
            switch (obj)
            {
                case ControlButton.BACK:
                    Application.CurrentPageType = new Tele2SP_MainMenu(Application);
                    break;
            }
        }

        public override void Inicialize()
        {

        }

        public int TimeOnPage
        {
            get
            {
                return 60;
            }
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

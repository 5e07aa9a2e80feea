/*
 * RenneBex acceptance page. It passes the login, password and requested notes to the base, which
 * dispenses them. It wires the page's back button to Handle, which opens a new RenneBex_Index.
 */
using System;
using pelranix;

namespace Integrator
{
    public class RenneBex_Accept : BaseRenneBexAcceptPageType<Pages.RenneBex.Accept>
    {
        public RenneBex_Accept(App app, string login, string pass, DispenseAction[] requestedMoney)
            : base(app, login, pass, requestedMoney)
        {
            Page.onBackButtonClick += new Action(Page_onBackButtonClick);
        }

        private void Page_onBackButtonClick()
        {
            Handle();
        }

        public override void Handle()
        {
            Application.CurrentPageType = new RenneBex_Index(Application);
        }
    }
}

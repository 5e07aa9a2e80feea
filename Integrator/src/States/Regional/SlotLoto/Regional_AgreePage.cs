/*
 * Supplies the Regional-theme targets for the base SlotLoto agreement page: game selection, rules
 * and login. Each getter builds a new state object on every read, so each access returns a fresh
 * page.
 */
using pelranix;

namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_AgreePage : Base.SlotLoto.BaseAgreePage
    {
        public Regional_AgreePage(App app)
            : base(app)
        {

        }


        protected override IBaseState SelectGamePage
        {
            get { return new Regional_SelectGame(Application); }
        }


        protected override IBaseState RulesPage
        {
            get { return new Regional_RulesPage(Application); }
        }


        protected override IBaseState LoginPage
        {
            get { return new Regional_LoginPage(Application); }
        }
    }
}

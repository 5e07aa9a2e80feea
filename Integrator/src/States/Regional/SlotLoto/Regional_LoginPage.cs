/*
 * SlotLoto login page for the Regional theme, which tells BaseLoginPage to use the Regional
 * game-selection and rules pages and creates a new one on each access.
 */
using Integrator.States.Base.SlotLoto;

namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_LoginPage : BaseLoginPage
    {
        public Regional_LoginPage(App app) : base(app) { }
        protected override IBaseState SelectGamePage { get { return new Regional_SelectGame(Application); } }
        protected override IBaseState RulesPage { get { return new Regional_RulesPage(Application); } }
    }
}

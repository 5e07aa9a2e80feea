/*
 * Rules page for the Regional SlotLoto flow. It supplies BaseRulesPage with the Regional agree and
 * game-selection pages and builds a new instance on every property read.
 */
using Integrator.States.Base.SlotLoto;

namespace Integrator.States.Regional.SlotLoto
{
    public class Regional_RulesPage : BaseRulesPage
    {
        public Regional_RulesPage(App app)
            : base(app)
        {
        }

        protected override IBaseState AgreePage
        {
            get { return new Regional_AgreePage(Application); }
        }

        protected override IBaseState SelectGamePage
        {
            get { return new Regional_SelectGame(Application); }
        }
    }
}

using pelranix;
using UISlotControl;
using UI;
using Integrator.States.Base.SlotLoto;

namespace Integrator.States.VELRELIN.SlotLoto
{
    /// <summary>
    /// Slot-lottery login that points the base to the VELRELIN game select and rules screens.
    /// </summary>
    public class VELRELIN_LoginPage : BaseLoginPage
    {
        protected override IBaseState SelectGamePage
        {
            get { return new VELRELIN_SelectGame(Application); }
        }

        protected override IBaseState RulesPage
        {
            get { return new VELRELIN_RulesPage(Application); }
        }

        public VELRELIN_LoginPage(App app)
            : base(app)
        {

        }

    }
}

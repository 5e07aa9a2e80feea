using pelranix;
using UISlotControl;
using UISlotControl.Views.Games.SlotMachines.Slot9In5;
using UISlotControl.Views.GeneralElements.MoneyElements;
using UISlotControl.Views.Games.SlotMachines.MegaMillion;
using UISlotControl.Views.Control;
using UISlotControl.Views.Games.SlotMachines;
using UISlotControl.Views.Games;
using UISlotControl.Views;
using UISlotControl.Views.GeneralElements;
using UI;
using Integrator.Pages.Reports;
using Integrator.Pages.Plat;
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

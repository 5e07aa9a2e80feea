/*
 * Connects VELRELIN screens to BaseSelectGamePage. The base class holds the selection flow, and
 * this class only decides which state object each of the six destinations is.
 */
using System.Windows.Controls;
using Integrator.States.Base.SlotLoto;

namespace Integrator.States.VELRELIN.SlotLoto
{
    /// <summary>
    /// Binds the shared game-selection flow to VELRELIN screens. Each property gives the base class the
    /// page to open for one choice.
    /// </summary>
    public class VELRELIN_SelectGame : BaseSelectGamePage
    {
        public VELRELIN_SelectGame(App app)
            : base(app)
        {
        }

        protected override IBaseState IndexPage
        {
            // The index comes from VELRELIN_IndexFactory. Every other property here builds a new
            // page on each read, so two reads give two separate objects.
            get { return VELRELIN_IndexFactory.GetInstance(Application); }
        }

        protected override IBaseState SlotPage
        {
            get { return new VELRELIN_SlotsPage(Application); }
        }

        protected override IBaseState MobileWinPage
        {
            // Mobile and contact win transfers use separate pages.
            get { return new VELRELIN_WinTransfer(Application); }
        }

        protected override IBaseState ContactWinPage
        {
            get { return new VELRELIN_WinTransferContact(Application); }
        }

        protected override IBaseState AgreePage
        {
            get { return new VELRELIN_AgreePage(Application); }
        }

        protected override IBaseState RulesPage
        {
            get { return new VELRELIN_RulesPage(Application); }
        }
    }
}

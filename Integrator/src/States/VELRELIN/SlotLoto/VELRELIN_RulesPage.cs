using Integrator.States.Base.SlotLoto;

namespace Integrator.States.VELRELIN.SlotLoto
{
    /// <summary>
    /// VELRELIN versions of the agreement and game selection pages. A new instance is created on each
    /// access.
    /// </summary>
    public class VELRELIN_RulesPage : BaseRulesPage
    {
        public VELRELIN_RulesPage(App app) : base(app) {}

        protected override IBaseState AgreePage
        {
            get {return new VELRELIN_AgreePage(Application);}
        }

        protected override IBaseState SelectGamePage
        {
            get {return new VELRELIN_SelectGame(Application);}
        }
    }
}

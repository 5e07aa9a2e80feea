using Integrator.States.Base.SlotLoto;

namespace Integrator.States.VELRELIN.SlotLoto
{
    /// <summary>
    /// SlotLoto server connection for the VELRELIN theme. It supplies the VELRELIN index page and the game
    /// selection page.
    /// </summary>
    public class VELRELIN_ConnectToServerPage : BaseConnectToServerPage
    {
        public VELRELIN_ConnectToServerPage(App app) : base(app) {}

        protected override IBaseState IndexPage
        {
            get {return VELRELIN_IndexFactory.GetInstance(Application);}
        }

        protected override IBaseState SelectGamePage
        {
            get {return new VELRELIN_SelectGame(Application);}
        }
    }
}
